/*
 * Owns the game's FMOD music instances, and other scripts reach it through the static Instance. On
 * start it plays menu or main music, depending on IsMainMenu, and creates the timer and sad music
 * without starting them. Fades are coroutines that change volume by half of deltaTime each frame,
 * so a full fade between 0 and 1 takes about two seconds. A fade-out records the volume it started
 * from so the matching fade-in can return to it. Fade-outs also switch off
 * AudioSettings.IsMusicVolumeCanChange, so the settings slider is ignored until a fade-in switches
 * it back on.
 */
using FMOD.Studio;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AudioManager : MonoBehaviour
{
    [SerializeField] private EventReference MenuMusicReference;
    [SerializeField] private EventReference MainMusicReference;
    [SerializeField] private EventReference TimerMusicReference;
    [SerializeField] private EventReference SadMusicReference;

    public EventInstance MenuMusic;
    public EventInstance MainMusic;
    public EventInstance SadMusic;

    [SerializeField] private bool IsMainMenu;
    public EventInstance TimerMusic;
    public StudioEventEmitter StudioEventEmitter;
    public List<StudioEventEmitter> StudioEvents;
    public static AudioManager Instance { get; private set; }
    /// <summary>
    /// Global tally that changes through AddYaktor and RemoveYaktor, and starts at 0 in each scene.
    /// </summary>
    public static int YaktorCount { get; private set;}


    /// <summary>
    /// Target for the timer music fade-in. It stays 1 until the timer fade-out records the volume
    /// it faded from.
    /// </summary>
    private float startTimerMusicVol = 1;
    /// <summary>
    /// Volume that MainMusic had when PauseMusic began, which PlayMusic fades back up to. It is
    /// zero until PauseMusic runs, so calling PlayMusic before that only re-enables the slider.
    /// </summary>
    private float startVolMusic;
    private void Awake()
    {
        // Set in Awake, so every other script's Start that reads Instance finds it.
        Instance = this;
        YaktorCount = 0;
        if (IsMainMenu)
        {
            MenuMusic = RuntimeManager.CreateInstance(MenuMusicReference);
            MenuMusic.start();
        }
        else
        {
            MainMusic = RuntimeManager.CreateInstance(MainMusicReference);
            MainMusic.start();
        }
        // These instances are created here but not started.
        TimerMusic = RuntimeManager.CreateInstance(TimerMusicReference);
        SadMusic = RuntimeManager.CreateInstance(SadMusicReference);
    }
    private void Update()
    {
        if (IsMainMenu)
        {
            float value = -3;
            value += Time.deltaTime * 0.01f;
            Instance.SetMusicParameter("1MusicPitch", value);
            Instance.SetMusicParameter("2MusicPitch", value);
            Instance.SetMusicParameter("3MusicPitch", value);
        }
    }
    private void OnDestroy()
    {
            MenuMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        // Stops only the emitters registered through InitializeEventEmmiter. Emitters bound with
        // the S variant are not in this list.
        foreach (StudioEventEmitter s in StudioEvents)
        {
            s.Stop();
        }
        MainMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        TimerMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        SadMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        MenuMusic.release();
        MainMusic.release();
        TimerMusic.release();
        SadMusic.release();
    }
    public void PlayOneShot(EventReference sound, Vector3 position) 
    {
        RuntimeManager.PlayOneShot(sound, position);
    }

    /// <summary>
    /// Fades MainMusic from its current volume toward zero. For example, a volume of 1.0 takes
    /// about 2 s. The loop stops once the volume reaches zero or passes it, so the last value
    /// written can dip just below zero.
    /// </summary>
    public IEnumerator PauseMusic()
    {
        AudioSettings.IsMusicVolumeCanChange = false;

        float CurrVol = 0;
        MainMusic.getVolume(out CurrVol);
        startVolMusic = CurrVol;
        while (CurrVol > 0)
        {
            CurrVol -= Time.deltaTime / 2;
            MainMusic.setVolume(CurrVol);
            yield return null;
        }
    }
    /// <summary>
    /// Same fade-out for TimerMusic, storing its starting volume in startTimerMusicVol.
    /// </summary>
    public IEnumerator PauseTimerMusicC()
    {
        AudioSettings.IsMusicVolumeCanChange = false;

        float CurrVol = 0;
        TimerMusic.getVolume(out CurrVol);
        startTimerMusicVol = CurrVol;
        while (CurrVol > 0)
        {
            CurrVol -= Time.deltaTime / 2;
            TimerMusic.setVolume(CurrVol);
            yield return null;
        }
    }
    /// <summary>
    /// Crossfade: both coroutines run side by side, so main music fades out while timer music fades
    /// in.
    /// </summary>
    public void PlayTimerMusic()
    {
        StartCoroutine(PauseMusic());
        StartCoroutine(PlayTimerMusicC());
    }
    /// <summary>
    /// Re-enables the music slider, then fades MainMusic up from zero to startVolMusic at the same
    /// rate.
    /// </summary>
    public IEnumerator PlayMusic()
    {
        AudioSettings.IsMusicVolumeCanChange = true;

        float CurrVol = 0;
        while (CurrVol < startVolMusic)
        {
            CurrVol += Time.deltaTime / 2;
            MainMusic.setVolume(CurrVol);
            yield return null;
        }
    }
    /// <summary>
    /// If the handle is no longer valid, creates and starts a new timer instance at volume zero.
    /// Then fades it up to startTimerMusicVol.
    /// </summary>
    public IEnumerator PlayTimerMusicC()
    {
        if (!TimerMusic.isValid())
        {
            TimerMusic = RuntimeManager.CreateInstance(TimerMusicReference);
            TimerMusic.start();
            TimerMusic.setVolume(0);
        }
        AudioSettings.IsMusicVolumeCanChange = true;

        float CurrVol = 0;
        while (CurrVol < startTimerMusicVol)
        {
            CurrVol += Time.deltaTime / 2;
            TimerMusic.setVolume(CurrVol);
            yield return null;
        }
    }
    public EventInstance CreateInstance(EventReference sound) 
    {
        return RuntimeManager.CreateInstance(sound);
    }
    /// <summary>
    /// Binds the event to the StudioEventEmitter that must already be on the object, and records it
    /// so OnDestroy stops it.
    /// </summary>
    public StudioEventEmitter InitializeEventEmmiter(EventReference reference, GameObject emmiterObj) 
    {
       StudioEventEmitter eventEmitter = emmiterObj.GetComponent<StudioEventEmitter>();
       StudioEvents.Add(eventEmitter);
        eventEmitter.EventReference = reference;
        return eventEmitter;
    }
    /// <summary>
    /// Same binding, but not registered, so stopping the emitter is left to the caller.
    /// </summary>
    public StudioEventEmitter InitializeEventEmmiterS(EventReference reference, GameObject emmiterObj)
    {
        StudioEventEmitter eventEmitter = emmiterObj.GetComponent<StudioEventEmitter>();

        eventEmitter.EventReference = reference;
        return eventEmitter;
    }

    /// <summary>
    /// Affects MainMusic only. The menu, timer and sad instances are untouched.
    /// </summary>
    public void SetMusicParameter(string name, float value) 
    {
        MainMusic.setParameterByName(name, value);
    }
    /// <summary>
    /// Clamps the value to 20–50 before setting the global DiggingRange parameter. For example, 75
    /// becomes 50 and 5 becomes 20.
    /// </summary>
    public void SetDiggingParameter(float value)
    {
        if (value > 50)
        {
            value = 50;
        }
        if (value < 20)
        {
            value = 20;
        }
        RuntimeManager.StudioSystem.setParameterByName("DiggingRange", value);
    }
    public static void AddYaktor()
    {
        YaktorCount += 1;
    }
    public static void RemoveYaktor()
    {
        YaktorCount -= 1;
    }
}
