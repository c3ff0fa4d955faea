/*
 * Runs one star. It spins at rotateSpeed times rotateDir, and its trigger catches the mouse
 * arriving. On arrival, the trail from the star the mouse left is drawn, or a restart begins if
 * that trail is already drawn. The level is cleared once all trails are drawn, or fails when no
 * jumps remain. The mouse is then attached to this star.
 */
using UnityEngine;

public class StarController : MonoBehaviour
{
    [SerializeField]
    private float radius = 5f;
    private CircleCollider2D _circleCollider;
    [SerializeField]
    private float gravityRadius = .7f;
    [SerializeField]
    private Mouse mouse;

    [SerializeField]
    private float rotateSpeed = 100f;
    public float rotateDir = 1f;

    [SerializeField]
    private GameObject[] connectedStars;
    [SerializeField]
    private GameObject[] connectedTrails;
    [SerializeField]
    private Sprite trailSprite;

    /// <summary>
    /// Static, so one click on any star chooses the start; every star's Start clears it when a
    /// scene loads.
    /// </summary>
    public static bool startingStarChosen = false;

    private void OnTriggerEnter2D(Collider2D collision) {
        if(collision.CompareTag("Mouse")) {
            Debug.Log("Mouse inside gravity radius");
            for (int i=0; i<connectedStars.Length; ++i) {
                // connectedStars and connectedTrails are parallel arrays; index i is the trail
                // leading to star i.
                if(connectedStars[i] == mouse.prevStar && connectedTrails[i].GetComponent<TrailController>().drawn == false) {
                    connectedTrails[i].GetComponent<SpriteRenderer>().sprite = trailSprite;
                    connectedTrails[i].GetComponent<TrailController>().drawn = true;
                    FindObjectOfType<TrailManager>().AddTrail(connectedTrails[i].GetComponent<SpriteRenderer>());
                } else if (connectedStars[i] == mouse.prevStar && connectedTrails[i].GetComponent<TrailController>().drawn == true) {
                    // Retracing an already drawn trail counts as a failure.
                    PauseManager.RestartGameRightAway();
                }
            }
            if (FindObjectOfType<TrailManager>().checkTrails()) {
                DetonateTrails();
            } else if (FindObjectOfType<Mouse>().jumpCount <= 0){
                PauseManager.RestartGameRightAway();
            }
            // This runs even after a clear or failure was triggered, so the mouse still lands on
            // this star.
            mouse.RotateAlongStar(this);
        }
    }

    private void DetonateTrails() {
        FindObjectOfType<Mouse>().canClick = false;
        FindObjectOfType<TrailManager>().DetonateTrails();
    }

    private void OnMouseDown() {
        Debug.Log("Clicked!" + name);
        if (!startingStarChosen) {
            startingStarChosen = true;
            mouse.RotateAlongStar(this);
        }
    }

    public float GetRadius() {
        // The radius field sets the scale, and the 2.048 factor turns it into the mouse's orbit
        // distance: 5 becomes 10.24.
        return radius * 2.048f;
    }

    public float GetRotationSpeed() {
        return rotateSpeed;
    }

    void Start()
    {
        _circleCollider = GetComponent<CircleCollider2D>();
        // The collider radius is in local units, so the trigger grows with the localScale set
        // below.
        _circleCollider.radius = gravityRadius;
        transform.localScale = new Vector3(radius, radius);
        mouse = FindObjectOfType<Mouse>();
        startingStarChosen = false;
        rotateDir = 1f;
    }

    void Update()
    {
        transform.localScale = new Vector3(radius, radius);
        // Turns at rotateSpeed degrees per second, so at 100 with rotateDir −1 it spins clockwise
        // at 100°/s.
        transform.Rotate(0, 0, Time.deltaTime * rotateSpeed * rotateDir);
    }
}
