/*
 * Static pause and failure control. Pause and Resume set the time scale. A failure spends a life,
 * then either kills the mouse at once or detonates the drawn trails before the level reloads.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    public static bool isPaused;
    /// <summary>
    /// Static and cleared only in Start, so within one scene load only the first restart call acts.
    /// </summary>
    public static bool isRestarting;

    [SerializeField]
    private TextMeshProUGUI lifeText;
    private void Start() {
        Resume();
        isRestarting = false;
    }

    public static void Pause() {
        Time.timeScale = 0f;
        isPaused = true;
    }

    public static void Resume() {
        Time.timeScale = 1f;
        isPaused = false;
    }

    public static void RestartGameRightAway(bool rightAway = false) {

        if (isRestarting) return;
        isRestarting = true;

        // With no lives left the game is over: no life is spent and the level does not restart.
        if (ScoreManager.lifeCount == 0) {
            SceneManager.LoadScene("GameOverScene");
            return;
        }
        ScoreManager.lifeCount--;
        SoundManager.Instance.playMouse();
        // The immediate path explodes the trails without a delay and lets Mouse.Kill reload the
        // scene; otherwise the trail coroutine reloads it.
        if (rightAway) {
            FindObjectOfType<TrailManager>().DetonateAllTrails();
            FindObjectOfType<Mouse>().Kill();
        } else {
            FindObjectOfType<TrailManager>().DetonateTrailsForFail();
        }
    }
}
