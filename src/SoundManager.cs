/*
 * Plays the jump, mouse and gunpowder sounds on request through one persisting instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip bgm;
    [SerializeField]
    private AudioSource jump;
    [SerializeField]
    private AudioSource mouse;
    [SerializeField]
    private AudioSource gunpowder;
    
    void Update()
    {
        
    }

    private void Start() {
        DontDestroyOnLoad(this);
        // When Instance is already held by another copy, the newer one destroys its own object, so
        // callers always reach the first.
        if (!Instance) {
            Instance = this;
        } else {
            if (Instance != this) {
                Destroy(gameObject);
            }
        }

        
    }

    public void playJump() {
        jump.Play();
    }
    public void playMouse() {
        mouse.Play();
    }
    public void playGunPowder() {
        gunpowder.Play();
    }
}
