/*
 * Holds a public list of stars and a star prefab; its Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Constellation : MonoBehaviour
{
    public List<StarController> stars;

    [SerializeField]
    private GameObject starPrefab;
    
    private void Start() {
    }


    private void Update() {
    }
}
