/*
 * Keeps score, lives and high score in static fields across scenes. Each cleared level appends one
 * entry to levelScores, the clear screen sums them into score, and a new best is written to
 * PlayerPrefs. ResetGame, called from the title screen, clears them for a new run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoreManager : MonoBehaviour {
    public static ScoreManager Instance;
    public static int highScore = 0;
    public static int score;
    public static int timeScore;
    public static int lifeCount = 3;


    public static List<int> levelScores = new List<int>();

    [SerializeField]
    private int timeMultiplier;
    [SerializeField]
    private int jumpMultiplier;
    [SerializeField]
    private int lifeMultiplier;

    private void Start() {
        DontDestroyOnLoad(this);

        // A second copy created by a later load destroys its own object, so Instance keeps the
        // first one.
        if (!Instance) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
        }
        highScore = PlayerPrefs.GetInt("HighScore", 0);
    }

    public static void ResetGame() {
        lifeCount = 10;
        timeScore = 0;
        levelScores.Clear();
        score = 0;
    }

    public void SaveScores() {
        levelScores.Add(TimeScore() + LifeScore());
    }

    private int TimeScore() {
        // The cast truncates before the multiplication: 7.5 of 15 seconds gives 50, and at build
        // index 2 that is 100 points.
        return (int)((Timer.timer / Timer.maxTimer) * 100) * SceneManager.GetActiveScene().buildIndex;
    }

    private int LifeScore() {
        // Three lives at build index 2 give 3 × 2 × 10 = 60.
        return lifeCount * SceneManager.GetActiveScene().buildIndex * 10;
    }

    public void CalculateScore() {
        foreach (var levelScore in levelScores) {
            // Adds onto the static score, so a correct total depends on ResetGame having zeroed it
            // first.
            score += levelScore;
        }

        if (score > highScore) {
            highScore = score;
            PlayerPrefs.SetInt("HighScore", highScore);
        }
        FindObjectOfType<ShowScoresScript>().ShowScores(levelScores);
    }
}
