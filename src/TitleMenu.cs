using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Resets scores and lives on start and loads MainScene on any key.
/// </summary>
public class TitleMenu : MonoBehaviour
{
    private void Update() {
        if (Input.anyKeyDown) {
            SceneManager.LoadScene("MainScene");
        }
    }

    private void Start() {
        ScoreManager.ResetGame();
    }
}
