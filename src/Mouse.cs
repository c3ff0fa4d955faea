/*
 * Drives the player piece that hops between rotating stars. It starts hidden and idle until a
 * starting star is clicked, and StarController calls RotateAlongStar to attach it to that star. A
 * left click detaches it and flies it straight along its heading until another star's trigger
 * calls RotateAlongStar again. A right click reverses the current star's spin. Leaving the play
 * area, or Kill, hands control to PauseManager or reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Mouse : MonoBehaviour
{
    [SerializeField]
    private int movementSpeed = 30;
    private bool isMoving;
    
    public int jumpCount = 10;
    [SerializeField]
    private TextMeshProUGUI jumpText;
    [SerializeField]
    private TextMeshProUGUI lifeText;
    [SerializeField]
    private bool canJump;
    public bool canClick = true;

    public GameObject prevStar;
    public GameObject destStar;

    [SerializeField]
    private Sprite deadSprite;
    [SerializeField]
    private Sprite liveSprite;
    /// <summary>
    /// Stays true until the first landing, so that landing's click cannot also count as a jump.
    /// </summary>
    private bool ignoreFirstClick = true;

    void Start()
    {
        Init();
        UpdateJumpText();
    }

    private void Init() {
        isMoving = false;
        canJump = false;
        ignoreFirstClick = true;
        GetComponent<SpriteRenderer>().enabled = false;
        canClick = true;

        // Jump budgets depend on the scene name; any other scene keeps the field's current value.
        if (SceneManager.GetActiveScene().name.Equals("MainScene")){
            jumpCount = 10;
        } else if (SceneManager.GetActiveScene().name.Equals("MainScene2")) {
            jumpCount = 7;
        } else if (SceneManager.GetActiveScene().name.Equals("MainScene3")) {
            jumpCount = 5;
        } else if (SceneManager.GetActiveScene().name.Equals("MainScene4")){
            jumpCount = 5;
        }else if (SceneManager.GetActiveScene().name.Equals("MainScene5")){
            jumpCount = 6;
        }else if (SceneManager.GetActiveScene().name.Equals("MainScene6")){
            jumpCount = 7;
        }
        // This start point lies inside the ±28 by ±15 bounds checked in Update.
        transform.position = new Vector3(25f, 13f);
    }
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && jumpCount > 0 && canJump && !ignoreFirstClick && canClick) {
            Jump();
        }
        // prevStar is set whenever canJump is true, because only RotateAlongStar enables jumping,
        // and it also records the star.
        if (Input.GetMouseButtonDown(1) && canJump && canClick) {
            prevStar.GetComponent<StarController>().rotateDir *= -1;
        }
        // This check runs after the jump check, so the frame of the first landing starts the timer
        // and shows the sprite without jumping.
        if (canJump && ignoreFirstClick && canClick) {
            ignoreFirstClick = false;
            Timer.timerStart = true;
            GetComponent<SpriteRenderer>().enabled = true;
        }
        if (isMoving)
        {
            transform.position += transform.up * Time.deltaTime * movementSpeed;
        }
        // Leaving these bounds restarts on every frame outside, but PauseManager's isRestarting
        // flag lets only the first call act.
        if (Mathf.Abs(transform.position.x) >= 28f) {
            PauseManager.RestartGameRightAway();
        }
        if (Mathf.Abs(transform.position.y) >= 15f) {
            PauseManager.RestartGameRightAway();
        }
        lifeText.text = "Lives Left: " + ScoreManager.lifeCount.ToString();
    }
    /// <summary>
    /// Stops movement and input, shows the dead sprite, then reloads the current scene after a
    /// quarter second.
    /// </summary>
    public void Kill() {
        isMoving = false;
        canClick = false;
        canJump = false;
        GetComponent<SpriteRenderer>().sprite = deadSprite;
        StartCoroutine(RestartAfterDelay());
    }
    private IEnumerator RestartAfterDelay() {
        yield return new WaitForSeconds(.25f);
        GetComponent<SpriteRenderer>().sprite = liveSprite;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    private void Jump() {
        // Landing clears isMoving and a jump needs canJump, which only landing sets, so this
        // toggle starts the flight.
        isMoving = !isMoving;
        // Detaching from the spinning star freezes the heading, so Update moves the mouse in a
        // straight line.
        transform.SetParent(null);
        jumpCount--;
        UpdateJumpText();
        canJump = false;
        SoundManager.Instance.playJump();
        
        SearchDestStar();
    }
    private void UpdateJumpText() {
        jumpText.text = "Jumps Left: " + jumpCount.ToString();
    }
    private void SearchDestStar() {
        Debug.Log("trying raycast");
        LayerMask starMask = LayerMask.GetMask("Star");
        // The circle cast starts one unit ahead, has radius 0.3 and unlimited range, and hits only
        // the Star layer; on a miss destStar keeps its old value.
        RaycastHit2D hit = Physics2D.CircleCast(transform.position + transform.up * 1f, 0.3f, transform.up, Mathf.Infinity, starMask);
        Debug.Log("hit1: " + hit);
        if (hit.collider != null) {
                Debug.Log("hit: " + hit.collider.name);
                destStar = hit.transform.gameObject;
        }
    }

    public void RotateAlongStar(StarController star) {
        Vector2 starPos = star.transform.position;
        Vector2 originToThis = (Vector2)transform.position - starPos;
        float radius = star.GetRadius();

        isMoving = false;
        canJump = true;
        prevStar = star.gameObject;

        // The mouse snaps onto the star's scaled radius along its approach direction: star at
        // (0,0), mouse at (3,4), radius 10.24 gives (6.144, 8.192).
        transform.position = starPos + originToThis.normalized * radius;
        transform.rotation = Quaternion.Euler(0, 0, GetRotationAngle(originToThis));

        // Parenting to the star makes the mouse orbit as the star rotates.
        transform.SetParent(star.transform);
    }

    private float GetRotationAngle(Vector2 dir) {
        // This makes transform.up point away from the star: dir (1,0) gives 0 − 90 = −90°, which
        // turns up (0,1) into (1,0).
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
    }
}
