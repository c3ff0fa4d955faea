/*
 * Sums the per-level scores once when the clear screen starts and shows the total and high score,
 * then returns to the title on a key press.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClearScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI totalScoreText;
    [SerializeField]
    private TextMeshProUGUI highScoreText;

    private float timer;

    private void Update() {
        timer += Time.deltaTime;
        // Key presses during the first half second are ignored, so the screen cannot be skipped
        // the moment it appears.
        if (Input.anyKeyDown && timer >= 0.5f) {
            SceneManager.LoadScene("TitleScene");
        }
    }

    private void Start() {
        ScoreManager.Instance.CalculateScore();
        highScoreText.text = "HIGHSCORE : " + ScoreManager.highScore.ToString();
        totalScoreText.text = "TOTALSCORE : " + ScoreManager.score.ToString();
    }
}
