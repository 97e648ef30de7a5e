/*
 * Runs the day and night loop. A coroutine alternates Day and Night after the inspector durations,
 * and each call only flips IsLighting and raises OnDay or OnNight. Update then moves the 2D light
 * intensity toward 0.1 or 0.9 at 0.1 per second. The vignette strength, the three music pitch
 * parameters and the alpha of the listed texts are all derived from that intensity. Start replaces
 * both events with new ones, so listeners added before this Start are lost.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.Universal;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class DayCycle : MonoBehaviour
{
    [SerializeField] private UnityEngine.Rendering.Universal.Light2D MainLight;

    [SerializeField] private float TimeDay;
    [SerializeField] private float TimeNight;
    [SerializeField] private TMP_Text[] TextToChangeItsAlpha;
    [SerializeField] private UnityEngine.Rendering.Volume volume;
    [SerializeField] private float VignetteIntensityAtNight;
    [SerializeField] private float MusicPitch;



    private static DayTime dayTime = DayTime.Day;
    private DayCycle()
    {
    }

    public static UnityEvent OnDay;
    public static UnityEvent OnNight;
    private static float _TimeDay;
    private static float _TimeNight;
    private static UnityEngine.Rendering.Universal.Light2D _MainLight;
    private static bool IsLighting;
    private static UnityEngine.Rendering.Volume _volume;
    private static Vignette _Vignette;

    private float CurrVignetteIntensity;
    private void Awake()
    {
        _TimeDay = TimeDay;
        _TimeNight = TimeNight;
        _MainLight = MainLight;
        _volume = volume;
    }
    private void Start()
    {
        OnDay = new UnityEvent();
        OnNight = new UnityEvent();

        // The volume profile must contain a Vignette, because Update writes to it every frame.
        if (volume.profile.TryGet(out Vignette d))
        {
            _Vignette = d;
        }

        Day();
        // Cycle is static but still runs on this component, so it stops when this object is
        // disabled or destroyed.
        StartCoroutine(Cycle());
        
    }
   
    public static void Day() 
    {
        OnDay.Invoke();
      
        IsLighting = true;
    }

    public static void Night() 
    {
        OnNight.Invoke();
        IsLighting = false;
    }

    private static IEnumerator Cycle() 
    {
        while (true) 
        {
            yield return new WaitForSeconds(_TimeDay);
            Night();
            yield return new WaitForSeconds(_TimeNight);
            Day();
        }
    }
    private void Update()
    {
        // Night fade: going from 0.9 to 0.1 takes 8 s. Here t runs from 0 at 0.9 to 1 at 0.1. For
        // example, intensity 0.5 gives t = 0.5, a vignette of 0.175 and half of MusicPitch.
        if (!IsLighting && MainLight.intensity > 0.1f)
        {
            MainLight.intensity -= 0.1f * Time.deltaTime;
            float t = Mathf.InverseLerp(0.9f, 0.1f, MainLight.intensity);
            CurrVignetteIntensity = Mathf.Lerp(0, 0.35f, t);
            AudioManager.Instance.SetMusicParameter("1MusicPitch", Mathf.Lerp(0, MusicPitch, t));
            AudioManager.Instance.SetMusicParameter("2MusicPitch", Mathf.Lerp(0, MusicPitch, t));
            AudioManager.Instance.SetMusicParameter("3MusicPitch", Mathf.Lerp(0, MusicPitch, t));
        }
        // Day fade runs in reverse: as intensity climbs to 0.9, the vignette drops from 0.35 to
        // 0.15 and the pitch returns to 0.
        if (IsLighting && MainLight.intensity < 0.9f) 
        {
            MainLight.intensity += 0.1f * Time.deltaTime;
            float t = Mathf.InverseLerp(0.1f, 0.9f, MainLight.intensity);
            CurrVignetteIntensity = Mathf.Lerp(0.35f, 0.15f, t);
            AudioManager.Instance.SetMusicParameter("1MusicPitch", Mathf.Lerp(MusicPitch, 0 , t));
            AudioManager.Instance.SetMusicParameter("2MusicPitch", Mathf.Lerp(MusicPitch, 0, t));
            AudioManager.Instance.SetMusicParameter("3MusicPitch", Mathf.Lerp(MusicPitch, 0, t));
        }
        // When neither branch runs, the last vignette value is kept. The clamp holds it between
        // 0.15 and VignetteIntensityAtNight; for example, with a cap of 0.3, the 0.35 target stops
        // at 0.3.
        CurrVignetteIntensity = Mathf.Clamp(CurrVignetteIntensity, 0.15f, VignetteIntensityAtNight);
        _Vignette.intensity.Override(CurrVignetteIntensity);

        TextAlpha();
    }
    /// <summary>
    /// Text alpha follows the light directly, from 0 at intensity 0 to 1 at 0.9. Near the night
    /// floor of 0.1, texts are about 11% opaque.
    /// </summary>
    private void TextAlpha() 
    {
        float t = Mathf.InverseLerp(0f, 0.9f, MainLight.intensity);

        foreach (TMP_Text text in TextToChangeItsAlpha) 
        {
            Color temp = text.color;
            temp.a = t;
            text.color = temp;
        }
    }
    /// <summary>
    /// Flips the phase immediately but leaves Cycle's current wait running, so the next scheduled
    /// switch still happens on time.
    /// </summary>
    public void DayCycles() 
    {
        if (IsLighting)
        {
            Night();
        }
        else 
        {
            Day();
        }
    }
}
