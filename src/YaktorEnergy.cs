/*
 * Runs one insect-powered energy machine. SetInsectTo uses up a stored insect, starts a lifetime
 * countdown and starts a coroutine that adds energy at fixed intervals. When the countdown runs
 * out, Death stops the machine. GetFrameToChangeLights takes a frame number, then moves and
 * switches on child lights and flashes a special light that Update fades. Start must run first,
 * because it caches child transforms by index (child 1 lights, child 2 poses, child 3 special
 * light) and creates the fire object that the timer's bad-end event shows.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Rendering.Universal;

public class YaktorEnergy : Machine
{
    protected override WheelEnergy machine => GetMachinesScriptableObjects.GetYactor();

    private Animator animator;

    public bool IsInsectIn = false;
    [SerializeField] float CurrentLifeTime;
    bool IsLifeGoing = false;

    FMODUnity.StudioEventEmitter emitter; 

    private void Start()
    {
        FirePrefab = FirePrefabReference.FirePrefab;
        Timer.OnBadEnd.AddListener(BadEnd);

        Fire = Instantiate(FirePrefab, transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(-28f, 28f))));
        Fire.transform.localScale = FireScale;

        animator = GetComponent<Animator>();
        CurrentLifeTime = machine.LifeTime;

        emitter = AudioManager.Instance.InitializeEventEmmiter(FMODEvents.instance.YaktorIdle, gameObject);

        // Child 1 holds seven lights. Indices 0 to 5 are toggled together, and index 6 is the
        // eternal light, which DeactiveLights and ActiveLights skip.
        LightsParent = transform.GetChild(1);
        EternalLight = LightsParent.GetChild(6);
        Debug.Log(LightsParent);Debug.Log(LightsParent.GetChild(6));
        for (int i = 0; i < Lights.Length; i++)
        {
            Lights[i] = LightsParent.GetChild(i);
        }
        StartEternalLightLocalPos = EternalLight.transform.localPosition;

        Transform PosesParent = transform.GetChild(2);
        for (int i = 0; i < poses.Length; i++)
        {
            poses[i] = PosesParent.GetChild(i).GetComponent<LightPoses>();
        }
        SpecialLight = transform.GetChild(3).GetComponent<Light2D>();
    }

    [SerializeField] LightPoses[] poses = new LightPoses[5];
    Transform[] Lights = new Transform[7];


    public override void SetInsectTo()
    {
        // Does nothing when no insects are stored.
        if (InsectsCount.count > 0)
        {
            IsLifeGoing = true;
            CurrentLifeTime = machine.LifeTime;
            animator.SetBool("IsMaking", IsLifeGoing);

            IsInsectIn = true;

            InsectsCount.count--;
            StartCoroutine(MakeEnergy());

            emitter.Play();
            AudioManager.AddYaktor();
            // When the shared AudioManager count reaches 5, the shared emitter is re-initialised
            // with the ArrayYaktor event at this machine's position. Death stops that emitter if
            // the count is still 5 before it decrements.
            if(AudioManager.YaktorCount == 5){
                AudioManager.Instance.StudioEventEmitter= AudioManager.Instance.InitializeEventEmmiter(FMODEvents.instance.ArrayYaktor, AudioManager.Instance.StudioEventEmitter.gameObject);
                AudioManager.Instance.StudioEventEmitter.transform.position = transform.position;
                AudioManager.Instance.StudioEventEmitter.Play();
            }
        }
    }

    private void Update()
    {
        if (IsLifeGoing)
        {
            LifeTime();
        }
        // Once the lifetime ends, the ring lights are hidden and the eternal light is returned to
        // its start position every frame.
        if(!IsLifeGoing && IsLightsActive)
        {
            DeactiveLights();
        }
        if(!IsLifeGoing)
        {
            EternalLight.localPosition = StartEternalLightLocalPos;
        }

        // The special light loses speed units of intensity per second, so with speed 5 a flash set
        // to 15 fades out in 3 seconds and is then disabled.
        if(SpecialLight.enabled)
        {
            SpecialLight.intensity -= Time.deltaTime * speed;
        }
        if(SpecialLight.intensity <= 0)
        {
            SpecialLight.enabled = false;
        }
        SpecialLight.intensity = Mathf.Clamp(SpecialLight.intensity, 0, 15);
    }


    protected override void LifeTime()
    {
        CurrentLifeTime -= Time.deltaTime;
        if (CurrentLifeTime <= 0)
        {
            Death();
            return;
        }

    }

    protected override void Death()
    {
        // CoolDown keeps IsInsectIn true for one more second after the lifetime ends.
        StartCoroutine(CoolDown());
        IsLifeGoing = false;
        animator.SetBool("IsMaking", IsLifeGoing);

        emitter.Stop();
        if(AudioManager.YaktorCount == 5){
            AudioManager.Instance.StudioEventEmitter.Stop();
        }AudioManager.RemoveYaktor();
    }

    public void GoToIdle()
    {
        animator.SetBool("IsMaking", false);
    }

    protected override IEnumerator MakeEnergy() 
    {
        // The lifetime is checked only before each wait, so a lifetime of 10 with an interval of 3
        // pays out at 3, 6, 9 and 12. Each payout truncates to int, so 3 times a course of 1.5
        // adds 4.
        while(CurrentLifeTime > 0)
        {
            yield return new WaitForSeconds(machine._TimeBetweenGivingEnergy);
            EnergyCount.Count += (int)(machine._EnergyIncreasingValue * EnergyConverter.course);
            EnergyCount.IsEnergyIncreasing = true;
        }
        EnergyCount.IsEnergyIncreasing = false;

        yield return null;
    }
    protected override IEnumerator CoolDown()
    {
        yield return new WaitForSeconds(1);
        IsInsectIn = false;
    }

    public void GetFrameToChangeLights(int Frame)
    {
        // Frame 2 switches the ring lights on. Frame N uses poses[N-1], so frames run from 1 to 5,
        // and only frame 1 retriggers the special flash at full intensity.
        if(Frame == 2 && !IsLightsActive) ActiveLights();
        if(Frame != 1) ChangeLights(poses[Frame - 1], false);
        else ChangeLights(poses[Frame - 1], true);
    }
    void ChangeLights(LightPoses pos, bool IsSpecial)
    {
        if(IsSpecial)
        {
            SpecialLight.transform.localPosition = pos.SpecialLightPos;
            SpecialLight.intensity = 15;
            SpecialLight.enabled = true;
        }
        // Non-special poses also move the special light unless their position is the zero vector,
        // which leaves it in place.
        if(pos.SpecialLightPos != Vector2.zero)
        {
            SpecialLight.transform.localPosition = pos.SpecialLightPos;
        }

        for (int i = 0; i < Lights.Length; i++)
        {
            Lights[i].localPosition = pos.LightPosesA[i];
        }
    }
    [SerializeField] Vector2 StartEternalLightLocalPos;

    Transform LightsParent;
    Transform EternalLight;

    bool IsLightsActive = false;

    void DeactiveLights()
    {
        for (int i = 0; i < LightsParent.childCount; i++)
        {
            if(i != 6) LightsParent.GetChild(i).gameObject.SetActive(false);
        }
        IsLightsActive = false;
    }
    void ActiveLights()
    {
        for (int i = 0; i < LightsParent.childCount; i++)
        {
            if(i != 6) LightsParent.GetChild(i).gameObject.SetActive(true);
        }
        IsLightsActive = true;
    }

    Light2D SpecialLight;


    [SerializeField] FirePrefabReference FirePrefabReference;
    [SerializeField] Vector2 FireScale;
    GameObject FirePrefab;
    GameObject Fire;
    /// <summary>
    /// Registered on Timer.OnBadEnd in Start, this activates the fire object created there.
    /// </summary>
    void BadEnd()
    {
        Fire.gameObject.SetActive(true);
    }
    [SerializeField] float speed;
}
