/*
 * Tracks the level's trails and runs their explosions. checkTrails reports whether every trail is
 * drawn, and StarController uses it to detect a clear. Drawn trails are collected in order, then
 * exploded one by one on success or failure, or all at once before Mouse.Kill reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrailManager : MonoBehaviour
{
    [SerializeField]
    private TrailController[] trails;
    [SerializeField]
    private Sprite trailSprite;
    [SerializeField]
    private Sprite explodeSprite;
    [SerializeField]
    private List<SpriteRenderer> trailContainer;

    [SerializeField]
    private float detonateSpeed = .5f;

    private void Start() {

    }

    /// <summary>
    /// An empty trails array returns true.
    /// </summary>
    public bool checkTrails() {
        foreach (var trail in trails) {
            if (trail.drawn == false) {
                return false;
            }
        }

        return true;
    }

    public void AddTrail(SpriteRenderer newTrail) {
        trailContainer.Add(newTrail);
    }

    public void DetonateTrails() {
        StartCoroutine(DetonateOneByOne());
    }

    private IEnumerator DetonateOneByOne() {
        // Explodes from the most recently drawn trail back to the first, waiting detonateSpeed
        // between them: four trails at 0.5s take 2s plus the final 0.5s.
        for (var i = trailContainer.Count-1; i >= 0; --i) {
            SoundManager.Instance.playGunPowder();
            trailContainer[i].GetComponent<SpriteRenderer>().sprite = explodeSprite;
            yield return new WaitForSeconds(detonateSpeed);
        }
        yield return new WaitForSeconds(.5f);
        // The score is recorded before the next build index loads, while the timer and lives still
        // hold this level's values.
        ScoreManager.Instance.SaveScores();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void DetonateTrailsForFail() {
        StartCoroutine(DetonateForFail());
    }

    private IEnumerator DetonateForFail() {
        for (var i = trailContainer.Count-1; i >= 0; --i) {
            SoundManager.Instance.playGunPowder();
            trailContainer[i].GetComponent<SpriteRenderer>().sprite = explodeSprite;
            yield return new WaitForSeconds(detonateSpeed);
        }
        yield return new WaitForSeconds(.5f);
        // On failure the current scene reloads and no score is saved.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Changes the sprites at once with no sound or scene change; the caller handles the reload.
    /// </summary>
    public void DetonateAllTrails() {
        foreach (var spriteRen in trailContainer) {
            spriteRen.sprite = explodeSprite;
        }
    }
}
