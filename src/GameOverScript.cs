/*
 * Returns to the title on any key press after half a second and sets lives back to three.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScript : MonoBehaviour
{
    private float timer;
    private void Start() {
        timer = 0f;
    }

    private void Update() {
        timer += Time.deltaTime;
        if (Input.anyKeyDown && timer >= 0.5f) {
            // TitleMenu.Start then calls ResetGame, which sets the lives to ten.
            ScoreManager.lifeCount = 3;
            SceneManager.LoadScene("TitleScene");
        }
    }
}
