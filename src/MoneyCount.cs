/*
 * Shows the static money total every frame. Reaching 1,000,000 resets the money, energy and insect
 * counters and loads the scene at build index 2.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoneyCount : MonoBehaviour
{
    private TMP_Text text;
    public static int count;

    [SerializeField] private Scene scene;
    private void Awake()
    {
        text = GetComponent<TMP_Text>();
    }

    private void Update()
    {
        text.text = count.ToString();

        if (count >= 1000000)
        {
            count = 0;
            EnergyCount.Count = 0;
            InsectsCount.count = 0;
            SceneManager.LoadScene(2);
        }
    }
} 
