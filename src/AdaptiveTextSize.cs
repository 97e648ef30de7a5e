/*
 * Each frame, picks a font size and a rectangle width from the character count of the TMP text on
 * the same object, so the box widens as the string grows. The width grows by 50 per character from
 * a base of 200, and the height stays at 50. The sizes come from the Inspector.
 */
using TMPro;
using UnityEngine;

public class AdaptiveTextSize : MonoBehaviour
{
    [SerializeField] private float FirstSize;
    [SerializeField] private float SecondSize;
    [SerializeField] private float ThirdSize;
    [SerializeField] private float FourthSize;
    [SerializeField] private float fifthSize;
    [SerializeField] private float sixthSize;

    private TMP_Text text;

    private RectTransform textTransform;
    private float startWidth;
    void Start()
    {
        text = GetComponent<TMP_Text>();
        textTransform = GetComponent<RectTransform>();
        // The base width is fixed here rather than read from the transform, so once the text has
        // one to eight characters the Inspector width is replaced.
        startWidth = 200;
    }

 
    void Update()
    {
        // Counts from one to eight each set a size and a width. An empty string, or one longer
        // than eight, matches no branch and keeps the last values. Example: 3 characters gives a
        // width of 200 + 100 = 300.
        if(text.text.Length == 1)
        {
            text.fontSize = FirstSize;
            textTransform.sizeDelta = new Vector2(startWidth, 50);
        }
        if (text.text.Length == 2)
        {
            text.fontSize = SecondSize;
            textTransform.sizeDelta = new Vector2(startWidth + 50, 50);
        }
        if (text.text.Length == 3)
        {
            text.fontSize = ThirdSize;
            textTransform.sizeDelta = new Vector2(startWidth + 100, 50);
        }
        if (text.text.Length == 4)
        {
            text.fontSize = FourthSize;
            textTransform.sizeDelta = new Vector2(startWidth + 150, 50);
        }
        // Lengths four to six share FourthSize and differ only in width.
        if (text.text.Length == 5)
        {
            text.fontSize = FourthSize;
            textTransform.sizeDelta = new Vector2(startWidth +200, 50);
        }
        if (text.text.Length == 6)
        {
            text.fontSize = FourthSize;
            textTransform.sizeDelta = new Vector2(startWidth + 250, 50);
        }
        if (text.text.Length == 7)
        {
            text.fontSize = fifthSize;
            textTransform.sizeDelta = new Vector2(startWidth + 300, 50);
        }
        if (text.text.Length == 8)
        {
            text.fontSize = sixthSize;
            textTransform.sizeDelta = new Vector2(startWidth + 350, 50);
        }




    }
}
