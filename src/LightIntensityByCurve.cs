using UnityEngine;

/// <summary>
/// Flickers a 2D light by looping through one curve picked at random from LightIntensityCurves. The
/// speed is re-rolled on each enable, and the curve value is scaled by IncreasingValue.
/// </summary>
public class LightIntensityByCurve : MonoBehaviour
{
    AnimationCurve curve;
    float TotalTime;
    float CurrentTime;
    UnityEngine.Rendering.Universal.Light2D light;
    [SerializeField] float IncreasingValue;
    [SerializeField] float minSpeedValue;
    [SerializeField] float MaxSpeedValue;
    float speed;
    void Start()
    {
        light = GetComponent<UnityEngine.Rendering.Universal.Light2D>();
        // Relies on LightIntensityCurves.Awake having filled _curves, and on the chosen curve
        // having at least one key.
        curve = GetRandomCurve();
        TotalTime = curve.keys[curve.keys.Length - 1].time;
    }
    private void OnEnable()
    {
        speed = Random.Range(minSpeedValue, MaxSpeedValue);
    }

    void Update()
    {
        CurrentTime += Time.deltaTime * speed;
        // Example: with a last key at 2 s and a speed of 0.5, one loop takes 4 s; any overshoot is
        // dropped when wrapping to 0.
        if (CurrentTime >= TotalTime)
        {
            CurrentTime = 0;
        }
        light.intensity = curve.Evaluate(CurrentTime) * IncreasingValue;
    }
    private AnimationCurve GetRandomCurve()
    {
        return LightIntensityCurves._curves[Random.Range(0, LightIntensityCurves._curves.Length)];
    }
}
