/*
 * Runs the level countdown in static fields. Mouse starts it on the first landing, and it ticks
 * only while the mouse accepts clicks, so it stops during detonation or death. At zero it shows
 * the time-out text and triggers a restart. maxTimer feeds ScoreManager's time score.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Timer : MonoBehaviour {
    public static float timer = 60f;
    public static float maxTimer;
    public static bool timerStart = false;

    [SerializeField]
    private TextMeshProUGUI timerText;
    [SerializeField]
    private GameObject timeOutText;

    void Update()
    {
        if (timerStart && FindObjectOfType<Mouse>().canClick) {
            timer -= Time.deltaTime;
        }
        // The display truncates the remaining time, so 14.7 seconds shows as 14.
        timerText.text = "Time Left: " + ((int)timer).ToString();
        if (timer <= 0) {
            timeOutText.SetActive(true);
            // This runs on every frame at zero, but PauseManager's isRestarting flag lets only the
            // first call act.
            PauseManager.RestartGameRightAway();
        }
    }

    private void Start() {
        timerStart = false;

        // Scenes not listed keep the previous static timer values.
        if (SceneManager.GetActiveScene().name.Equals("MainScene")) {
            timer = 120f;
            maxTimer = 120f;
        } else if (SceneManager.GetActiveScene().name.Equals("MainScene2")) {
            timer = 15f;
            maxTimer = 15f;
        } else if (SceneManager.GetActiveScene().name.Equals("MainScene3")) {
            timer = 15f;
            maxTimer = 15f;
        } else if (SceneManager.GetActiveScene().name.Equals("MainScene4")){
            timer = 10f;
            maxTimer = 10f;
        } else if (SceneManager.GetActiveScene().name.Equals("MainScene5")){
            timer = 13f;
            maxTimer = 13f;
        } else if (SceneManager.GetActiveScene().name.Equals("MainScene6")){
            timer = 15f;
            maxTimer = 15f;
        }
    }
}
