/*
 * A trigger that, when the Mouse-tagged object enters it, calls PauseManager's restart with the
 * immediate-kill option.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Blackhole : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Mouse")) {
            PauseManager.RestartGameRightAway(true);
        }
    }
}
