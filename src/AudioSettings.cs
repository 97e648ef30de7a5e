/*
 * Keeps the FMOD bus volumes in step with the settings menu. The values live in statics so they
 * outlast the panel. OnEnable loads them into the slider and toggle. Each frame, Update copies the
 * slider values back and applies them to the Music and SFX buses, unless the matching flag has
 * been switched off. The background-noise bus is always given NoiseVolume.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class AudioSettings : MonoBehaviour
{
    public static float MusicVolume = 0.45f;
    public static float SoundVolume = 1f;
    public static float NoiseVolume = 1f;
    public static bool Vsync = true;

    [SerializeField] private Slider MusicSlider;
    [SerializeField] private Slider SoundSlider;
    [SerializeField] private Toggle toggle;


    public static bool IsSoundVolumeCanChange = true;
    public static bool IsMusicVolumeCanChange = true;
    public static float tForMusic = 1f;

    /// <summary>
    /// These buses are fetched only in Awake, so PauseSound and PlaySound need a settings object to
    /// have woken first.
    /// </summary>
    private static Bus MusicBus;
    private static Bus SoundBus;
    private static Bus BGNoiseBus;

    private void Awake()
    {
        MusicBus = RuntimeManager.GetBus("bus:/Music");
        SoundBus = RuntimeManager.GetBus("bus:/SFX");
        BGNoiseBus = RuntimeManager.GetBus("bus:/BGNoise");

    }

    private void OnEnable()
    {
        MusicSlider.value = MusicVolume; 
        SoundSlider.value = SoundVolume;
        toggle.isOn = Vsync;
    }
    private void Update()
    {
        if (IsMusicVolumeCanChange)
        {
            MusicVolume = MusicSlider.value;

            MusicBus.setVolume(MusicVolume);
        }
        if (IsSoundVolumeCanChange)
        {
            SoundVolume = SoundSlider.value;
            SoundBus.setVolume(SoundVolume);
        }
        Vsync = toggle.isOn;

        BGNoiseBus.setVolume(NoiseVolume);
    }

    public static void PauseSound() 
    {
        SoundBus.setPaused(true);
    }
    public static void PlaySound()
    {
        SoundBus.setPaused(false);
    }
}
