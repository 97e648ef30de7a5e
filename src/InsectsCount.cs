/*
 * Shows the shared static insect count every frame. It also publishes the insect image set in the
 * inspector through a static property that other scripts can read.
 */
using TMPro;
using UnityEngine;

public class InsectsCount : MonoBehaviour
{
    private TMP_Text text;
    public static float count;
    public static Transform _ImageInsects{ get; private set; }
    [SerializeField] private Transform ImageInsect;



    private void Start()
    {
        text = GetComponent<TMP_Text>();
        _ImageInsects = ImageInsect;
    }
    private void Update()
    {
        text.text = count.ToString();
    }
}
