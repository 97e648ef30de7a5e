/*
 * Runs a minutes-and-seconds countdown from TotalTime, shows it on the TMP text, and raises timed
 * events along the way. Awake loads the event time points from a JSON file into the static
 * TimerEvents list. Other code can fetch an event's UnityEvent by its point through
 * GetEventToSubscribe and add listeners before it fires. Update fires each event once when the
 * remaining time reaches its point, fires the half-time and end events once, and switches the
 * music at TimerPoint. The ProButton methods edit the same JSON file from the Inspector through a
 * separate list.
 */
using com.cyborgAssets.inspectorButtonPro;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{
    /// <summary>
    /// Holds only the seconds part, from 0 to 60. Minutes are kept apart in CurrentMinuteTime.
    /// </summary>
    [SerializeField, Range(0, 60)]
    private float CurrentSecondTime;

    [SerializeField] private int CurrentMinuteTime;
    /// <summary>
    /// Starting length in seconds. It is also the reference for the half-time check and the allowed
    /// range in AddEvent.
    /// </summary>
    public float TotalTime;



    private TMP_Text text;
    public static UnityEvent OnEndOfTimer;

    public static UnityEvent OnBadEnd;
    /// <summary>
    /// Editor-side copy of the saved events. The edit methods load it on demand, and it is kept
    /// apart from the runtime TimerEvents.
    /// </summary>
    private List<UnityEventWithTimePoint> TimerEventsForInspector;

    /// <summary>
    /// One-shot events are set to null after firing, so a subscriber added later throws; they are
    /// recreated in OnEnable, so each game gets them again.
    /// </summary>
    public static UnityEvent OnHalfOfTimer = new UnityEvent();
    public static List<UnityEventWithTimePoint> TimerEvents = new List<UnityEventWithTimePoint>();
    public static UnityEvent TimerEventsIsNotNull = new UnityEvent();

    /// <summary>
    /// Time point of the next event to fire, in remaining seconds.
    /// </summary>
    private float CurrentNearestEvent;

    [SerializeField] private string filename;
    [SerializeField] private Animator TimerAnimator;
    /// <summary>
    /// Remaining seconds at or below which the timer music takes over.
    /// </summary>
    [SerializeField] private int TimerPoint;

    [SerializeField] private Transform BeatTracker;

    [SerializeField] private CanvasGroup BlackImage;
    [SerializeField] private CanvasGroup BlackImageBad;
    [SerializeField] private Camera BadCamera;
    private void Awake()
    {
        // Awake runs before OnEnable and Start, so the list is filled when Start picks the first
        // event.
        TimerEvents = FileHandler.ReadFromJSON<UnityEventWithTimePoint>(filename + ".json");
    }
    private void OnEnable()
    {
        OnEndOfTimer = new UnityEvent();
        OnBadEnd = new UnityEvent();
        OnHalfOfTimer = new UnityEvent();
        TimerEventsIsNotNull = new UnityEvent();
        // Other subscribers must add their listeners after this runs, because anything added to
        // the old instances is dropped here.
        OnEndOfTimer.AddListener(QuitGameRef);
    }
    void Start()
    {
        text = GetComponent<TMP_Text>();

        // Example: TotalTime 150 gives 30 seconds and (150 − 30) / 60 = 2 minutes.
        CurrentSecondTime = TotalTime % 60;

        CurrentMinuteTime = (int)((TotalTime - CurrentSecondTime) / 60);
        // EverySecond is called by name, first at 1.5 seconds and then every 1.5 seconds. Renaming
        // it stops the pulse without an error at compile time.
        InvokeRepeating("EverySecond", 1.5f, 1.5f);
        // With no events, CurrentNearestEvent keeps its default of 0.
        if(TimerEvents.Count > 0)
        {
            CurrentNearestEvent = GetTheNearestEvent(TotalTime);
        }
        else
        {
            Debug.Log("NUUULL");
        }
    }


    /// <summary>
    /// Set once the timer music has started, so that switch happens only once.
    /// </summary>
    bool IsTimer;

    void Update()
    {
        CurrentSecondTime -= Time.deltaTime;

        // Rolls a minute over into 60 seconds. At zero minutes the seconds can go below zero until
        // the clamp below.
        if (CurrentSecondTime <= 0 && CurrentMinuteTime > 0)
        {
            CurrentMinuteTime -= 1;
            CurrentSecondTime = 60;
        }


        // A whole rounded value formats without a decimal part, so ",0" is appended to keep one
        // decimal: 12.0 shows as 2:12,0. Other values use the current culture's decimal separator.
        double OkCurrentSecondTime = System.Math.Round(CurrentSecondTime, 1);
        if (OkCurrentSecondTime == System.Math.Truncate(OkCurrentSecondTime))
        {
            text.text = string.Format("{0}:{1},0", CurrentMinuteTime, OkCurrentSecondTime);
        }
        else
        {
            text.text = string.Format("{0}:{1}", CurrentMinuteTime, OkCurrentSecondTime);
        }
        // The clamp comes after the display value is taken, so this frame's text uses the
        // unclamped value. From the next frame on, the seconds stay within 0 to 60.
        CurrentSecondTime = Mathf.Clamp(CurrentSecondTime, 0, 60);


        // Because the check uses the rounded value, the end fires once the seconds drop below 0.05
        // with zero minutes left.
        if (OkCurrentSecondTime == 0 && CurrentMinuteTime == 0)
        {
            if (OnEndOfTimer != null)
            {
                OnEndOfTimer.Invoke();
                Debug.Log("EEEEND");
                OnEndOfTimer = null;
            }
        }



        // Remaining time in seconds, from the rounded value. For example, 2 minutes and 12.3
        // seconds gives 132.3.
        float FullTime = (float)OkCurrentSecondTime + CurrentMinuteTime * 60;
        // With TotalTime 150, this fires once the remaining time is 75 seconds or less.
        if (FullTime <= TotalTime / 2)
        {
            if (OnHalfOfTimer != null)
            {
                OnHalfOfTimer.Invoke();
                Debug.Log("HALLLF");
                OnHalfOfTimer = null;
            }
        }

        // The Contains check covers a point with no matching entry, for which FindEventByTimePoint
        // returns a default struct.
        if (FullTime <= CurrentNearestEvent && TimerEvents.Contains(FindEventByTimePoint(CurrentNearestEvent)))
        {
            UnityEventWithTimePoint currentEvent = FindEventByTimePoint(CurrentNearestEvent);
            // Ex is added before invoking, so each firing logs the count of events still in the
            // list.
            currentEvent.Event.AddListener(Ex);
            currentEvent.Event.Invoke();


            // The entry is removed before searching again, so the next point is taken only from
            // the remaining events. With the list empty, the search returns 0.
            TimerEvents.Remove(currentEvent);
            currentEvent.Event = null;
            CurrentNearestEvent = GetTheNearestEvent(FullTime);
        }

        // Signals once, on the first frame in which the loaded event list is non-empty.
        if (TimerEvents.Count != 0)
            if (TimerEventsIsNotNull != null)
            {
                TimerEventsIsNotNull.Invoke();
                TimerEventsIsNotNull = null;
            }

        // On entering the last TimerPoint seconds, the main music stops at once and the timer
        // music starts at full volume, with the beat tracker shown.
        if(FullTime <= TimerPoint && !IsTimer)
        {
            AudioManager.Instance.TimerMusic.start();
            BeatTracker.gameObject.SetActive(true);
            AudioManager.Instance.TimerMusic.setVolume(1);
            AudioManager.Instance.MainMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            IsTimer = true;
        }
    }
    /// <summary>
    /// Same split as in Start. For example, 75 gives 15 seconds and 1 minute.
    /// </summary>
    public void SetTimerSecond(int time)
    {
        CurrentSecondTime = time % 60;

        CurrentMinuteTime = (int)((time - CurrentSecondTime) / 60);
    }

    [ProButton]
    [SerializeField]
    public void AddEvent(float TimePoint)
    {
        // Points are remaining-time values, so they must lie within 0 to TotalTime.
        if (TimePoint < 0 || TimePoint > TotalTime)
        {
            Debug.LogError("The time point can't be bigger than Total time or less than 0!");
            return;
        }

        if (TimerEventsForInspector == null)
        {
            TimerEventsForInspector = FileHandler.ReadFromJSON<UnityEventWithTimePoint>(filename + ".json");
        }
        bool IsCreateAble = true;
        // Duplicates are decided by exact float equality.
        for (int i = 0; i < TimerEventsForInspector.Count; i++)
        {
            if (TimerEventsForInspector[i].TimePoint == TimePoint)
            {
                IsCreateAble = false;
            }
        }
        Debug.Log(IsCreateAble);
        if (IsCreateAble)
        {
            UnityEventWithTimePoint newEvent = new UnityEventWithTimePoint(TimePoint);
            TimerEventsForInspector.Add(newEvent);
            FileHandler.SaveToJSON<UnityEventWithTimePoint>(TimerEventsForInspector, filename + ".json");
        }
        else
        {
            Debug.LogWarning("You've already added this event");
        }
    }
    [ProButton]
    public void RemoveAllEvents()
    {
        // Clearing the cached list makes the next edit read the file again.
        TimerEventsForInspector = null;
        FileHandler.DeleteFile(filename + ".json");
    }
    [ProButton]
    public void RemoveEventByTimePoint(float TimePoint)
    {
        bool wasFound = false;
        if (TimerEventsForInspector == null)
        {
            TimerEventsForInspector = FileHandler.ReadFromJSON<UnityEventWithTimePoint>(filename + ".json");
        }
        // Each match deletes the file and writes the reduced list back.
        for (int i = 0; i < TimerEventsForInspector.Count; i++)
        {
            UnityEventWithTimePoint currentEvent = TimerEventsForInspector[i];
            if (TimerEventsForInspector[i].TimePoint == TimePoint)
            {
                wasFound = true;
                TimerEventsForInspector.Remove(currentEvent);
                FileHandler.DeleteFile(filename + ".json");
                FileHandler.SaveToJSON<UnityEventWithTimePoint>(TimerEventsForInspector, filename + ".json");
            }

        }
        if (!wasFound)
        {
            Debug.LogWarning("This event is not found!");
        }

    }

    [ProButton]
    public void GetAllEvents()
    {
        // Reads the file directly, independent of the cached editor list.
        List<UnityEventWithTimePoint> SavedEvents = FileHandler.ReadFromJSON<UnityEventWithTimePoint>(filename + ".json");
        if (SavedEvents.Count > 0)
            for (int i = 0; i < SavedEvents.Count; i++)
            {
                Debug.Log("Event at " + SavedEvents[i].TimePoint);
            }
        else
            Debug.Log("No events left!");
    }

    /// <summary>
    /// Wrapper that lets the coroutine serve as a UnityEvent listener.
    /// </summary>
    private void QuitGameRef()
    {
        StartCoroutine(QuitGame());
    }
    /// <summary>
    /// Fades to black over 1.5 seconds and raises OnBadEnd when the fade completes. Meanwhile, at
    /// 1.1 seconds the second overlay is shown. At 2.5 seconds the sad music starts, the cameras
    /// swap, and the second overlay fades out over 1.5 seconds.
    /// </summary>
    private IEnumerator<WaitForSeconds> QuitGame()
    {
        BlackImage.gameObject.SetActive(true);

        StartCoroutine(AudioManager.Instance.PauseTimerMusicC());
        BlackImage.DOFade(1, 1.5f).OnComplete(() => { OnBadEnd.Invoke(); });


        yield return new WaitForSeconds(1.1f);
        AudioSettings.MusicVolume = 1;
        BlackImageBad.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.4f);
        AudioManager.Instance.SadMusic.start();
        BadCamera.gameObject.SetActive(true);
        Camera.main.gameObject.SetActive(false);
        BlackImageBad.DOFade(0, 1.5f);
    }
    /// <summary>
    /// The point nearest below CurrentTime, the next one due. A zero distance resets the running
    /// selection, so it is treated like an unset value.
    /// </summary>
    private float GetTheNearestEvent(float CurrentTime)
    {
        float[] EventTimePoints = new float[TimerEvents.Count];
        for (int i = 0; i < TimerEvents.Count; i++)
        {
            EventTimePoints[i] = TimerEvents[i].TimePoint;
        }
        // Example: with CurrentTime 150 and points 120, 60, 140, the distance 30 is taken first.
        // Then 140 gives 10, which is smaller; 60 gives 90, which is not, so 140 is returned. A
        // point above CurrentTime gives a negative distance and wins over any positive one.
        float MinusValue = 0;
        float CurrentBiggestTime = 0;
        for (int i = 0; i < EventTimePoints.Length; i++)
        {
            if (MinusValue == 0)
            {
                MinusValue = CurrentTime - EventTimePoints[i];
                CurrentBiggestTime = EventTimePoints[i];
            }
            else
            if (CurrentTime - EventTimePoints[i] < MinusValue)
            {
                CurrentBiggestTime = EventTimePoints[i];
                MinusValue = CurrentTime - EventTimePoints[i];
            }
        }
        return CurrentBiggestTime;
    }
    /// <summary>
    /// Matches by exact float equality. When nothing matches, it returns a default struct with
    /// point 0 and no event.
    /// </summary>
    private UnityEventWithTimePoint FindEventByTimePoint(float TimePoint)
    {
        for (int i = 0; i < TimerEvents.Count; i++)
        {
            if (TimerEvents[i].TimePoint == TimePoint)
            {
                return TimerEvents[i];
            }
        }
        return new UnityEventWithTimePoint();
    }
    private void EverySecond()
    {
        TimerAnimator.SetBool("Clock", true);
        TimerAnimator.transform.DOShakeRotation(0.25f, 1, 10, 90);
    }

    /// <summary>
    /// Returns null when no point matches. After an event fires its entry is removed, so
    /// subscribers must call this after Awake and before that point is reached.
    /// </summary>
    public static UnityEvent GetEventToSubscribe(float TimePoint)
    {
        for (int i = 0; i < TimerEvents.Count; i++)
        {
            if (TimerEvents[i].TimePoint == TimePoint)
            {
                return TimerEvents[i].Event;
            }
        }
        return null;
    }
    public void Ex()
    {
        Debug.Log("is workinf" + TimerEvents.Count);
    }





}
/// <summary>
/// Value type: the copy taken in Update shares the UnityEvent reference with the list entry, so
/// setting its Event to null changes only that copy.
/// </summary>
[System.Serializable]
public struct UnityEventWithTimePoint
{
    public float TimePoint;
    public UnityEvent Event;
    public UnityEventWithTimePoint(float TimePoint)
    {
        this.TimePoint = TimePoint;
        Event = new UnityEvent();
    }
}
