using DG.Tweening;
using UnityEngine;

/// <summary>
/// Animates an insect sprite for the wheel. On enable it starts transparent, rises 2 units in 0.2 s
/// and fades in at speed per second. Once IsWheelDelaying is false it fades out, and AnimDown
/// slides it back before deactivating it.
/// </summary>
public class WheelAnimInsect : MonoBehaviour
{
    private SpriteRenderer _sp;
    private Color color;
    [SerializeField] private float speed;
    bool IsFadeUp = true;
    Vector2 StartPos;
    public bool IsWheelDelaying = true;
    /// <summary>
    /// Recorded once, so each enable rises from the same spot.
    /// </summary>
    private void Awake() {
        StartPos = transform.position; 
    }
    private void OnEnable()
    {
        _sp = GetComponent<SpriteRenderer>();
        color = _sp.color;
        color.a = 0;
        _sp.color = color;
        IsWheelDelaying = true;
        AnimUp();
    }
    private void AnimUp()
    {
        IsFadeUp = true;
        transform.DOMoveY(StartPos.y + 2, 0.2f);
    }
    public void AnimDown()
    {
        transform.DOMoveY(StartPos.y, 0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
    void Update()
    {
        if (IsFadeUp)
        {
            color.a += speed * Time.deltaTime;
            _sp.color = color;
        }
        // On the first frame with IsWheelDelaying false, both branches run and cancel out; after
        // that only the fade-out continues.
        if (!IsWheelDelaying)
        {
            IsFadeUp = false;
            color.a -= speed * Time.deltaTime;
            _sp.color = color;
        }
        // The clamp runs after the colour is applied, so it limits the starting alpha for the next
        // frame.
        color.a = Mathf.Clamp(color.a, 0, 1);
    }
}
