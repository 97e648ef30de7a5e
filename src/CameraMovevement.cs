using UnityEngine;

/// <summary>
/// Moves the main camera in the insect zone with the Horizontal and Vertical axes, kept inside the
/// borders, with Clone kept on the same spot. It stays still at home and while selling.
/// </summary>
public class CameraMovevement : MonoBehaviour
{
    public Transform Clone;
    [SerializeField] private float Speed;
    public int XMinBorder;
    public int XMaxBorder;
    public int YMinBorder;
    public int YMaxBorder;

    private void Update()
    {
        if (InsectsZone.IsInHome || InsectsZone.IsOnSelling)
        {
            return;
        }
        Vector3 pos = transform.position + new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0) * Speed * Time.deltaTime;
        pos.x = Mathf.Clamp(pos.x, XMinBorder, XMaxBorder);
        pos.y = Mathf.Clamp(pos.y, YMinBorder, YMaxBorder);
        transform.position = pos;
        Clone.position = pos;
    }
}
