using com.cyborgAssets.inspectorButtonPro;
using UnityEngine;

/// <summary>
/// Stores local positions for the wheel's lights. The two marked methods copy, in child order, the
/// local positions of a parent's children into each array. The parent needs at least as many
/// children as the array has entries.
/// </summary>
public class LightPoses : MonoBehaviour
{
    public Vector2 SpecialLightPos;
    public Vector2[] LightPosesRYG = new Vector2[3];
    public Vector2[] LightPosesA = new Vector2[7];
    [ProButton]
    public void SetPositionsA(Transform Parent)
    {
        for (int i = 0; i < LightPosesA.Length; i++)
        {
            LightPosesA[i] = Parent.GetChild(i).localPosition;
        }
    }
    [ProButton]
    public void SetPositionsRYG(Transform Parent)
    {
        for (int i = 0; i < LightPosesRYG.Length; i++)
        {
            LightPosesRYG[i] = Parent.GetChild(i).localPosition;
        }
    }
}
