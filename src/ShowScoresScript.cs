using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowScoresScript : MonoBehaviour
{
    [SerializeField]
    private GameObject leftGroup;
    [SerializeField]
    private GameObject rightGroup;

    [SerializeField]
    private GameObject textPrefab;
    
    /// <summary>
    /// Writes one label per level score, numbered from 1. The first half, rounded down, goes to the
    /// left group and the rest to the right. For example, five scores put L1 and L2 on the left and
    /// L3 to L5 on the right.
    /// </summary>
    public void ShowScores(List<int> scores) {
        for (int i = 1; i <= scores.Count / 2; ++i) {
            GameObject obj = Instantiate(textPrefab, leftGroup.transform);
            obj.GetComponent<TextMeshProUGUI>().text = "L" + i.ToString() + ": " + scores[i-1].ToString();
        }
        for (int i = (scores.Count / 2) + 1; i <= scores.Count; ++i) {
            GameObject obj = Instantiate(textPrefab, rightGroup.transform);
            obj.GetComponent<TextMeshProUGUI>().text = "L" + i.ToString() + ": " + scores[i-1].ToString();
        }
    }
}
