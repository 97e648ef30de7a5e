using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Publishes the inspector list of curves as a static array in Awake, so lights can pick one at
/// Start.
/// </summary>
public class LightIntensityCurves : MonoBehaviour
{
    [SerializeField] private List<AnimationCurve> curves = new List<AnimationCurve>();

    public static AnimationCurve[] _curves;
    void Awake()
    {
        _curves = curves.ToArray();
    }
}
