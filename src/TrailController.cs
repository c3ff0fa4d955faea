/*
 * Marks a drawn trail as an obstacle. If the mouse crosses it while the trail touches neither the
 * mouse's previous nor its destination star, and not every trail is drawn yet, a restart begins.
 */
using UnityEngine;

public class TrailController : MonoBehaviour
{
    public bool drawn = false;
    [SerializeField]
    private GameObject[] connectedStars;

    private void OnTriggerEnter2D(Collider2D collision) {
        if (!drawn) {
            // Undrawn trails never block the mouse.
            return;
        }

        if (collision.CompareTag("Mouse")) {
            foreach (var starObj in connectedStars) {
                if(starObj == FindObjectOfType<Mouse>().destStar
                    || starObj == FindObjectOfType<Mouse>().prevStar) {
                    // Trails at the stars the mouse is leaving or heading to are crossed during
                    // normal flight and are ignored.
                    return;
                }
            }
            if (!FindObjectOfType<TrailManager>().checkTrails()) {
                PauseManager.RestartGameRightAway();
            }
        }
        return;
    }

    private void Start() {
        drawn = false;
    }
}
