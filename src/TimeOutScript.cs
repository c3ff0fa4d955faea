/*
 * Reloads the current scene on any key press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeOutScript : MonoBehaviour
{
    private void Update() {
        if (Input.anyKeyDown) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
