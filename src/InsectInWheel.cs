using System.Collections;
using DG.Tweening;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Runs the wheel machine, the counterpart of the stove. Feeding an insect starts a run of the
/// wheel asset's LifeTime with a position shake, looping idle sound and periodic energy. Death
/// plays the death sound and animation and starts a one-second cooldown. Child order is fixed:
/// child 1 holds three indicator lights, child 2 the special light and child 3 the four LightPoses
/// layouts. GetFrameToChangeLights moves the lights between layouts, and frame 3 also flashes the
/// special light, which Update fades out.
/// </summary>
public class InsectInWheel : Machine
{
    Animator animator;
    public bool IsInsectInWheel;
    [SerializeField] private float CurrentLifeTime;
    private bool IsLifeGoing;
    private Transform SpecialLight;
    private UnityEngine.Rendering.Universal.Light2D SpecialLightComp;
    #region Settings For Wheel
    [SerializeField] private Vector2 FireScale;
    [SerializeField] private FirePrefabReference FirePrefabReference;
    private GameObject FirePrefab;
    private GameObject Fire;
    protected override WheelEnergy machine
    {
        get => GetMachinesScriptableObjects.GetWheel();
    }
    private void OnEnable()
    {
        // OnEnable runs before Start and before the first Update, which reads the special light
        // every frame.
        SpecialLight = transform.GetChild(2);
        SpecialLightComp = SpecialLight.GetComponent<UnityEngine.Rendering.Universal.Light2D>();
    }
    private void Start()
    {
        FirePrefab = FirePrefabReference.FirePrefab;
        Timer.OnBadEnd.AddListener(BadEnd);
        Fire = Instantiate(FirePrefab, transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(-28f, 28f))));
        Fire.transform.localScale = FireScale;
        animator = GetComponent<Animator>();
        Transform LightsGRY = transform.GetChild(1);
        // Lights is filled from child order, which overwrites any inspector values; child 1 needs
        // at least three children.
        for (int i = 0; i < Lights.Length; i++)
        {
            Lights[i] = LightsGRY.GetChild(i);
        }
        Transform LightPoses = transform.GetChild(3);
        // Child 3 needs four children, each carrying a LightPoses component.
        for (int i = 0; i < poses.Length; i++)
        {
            poses[i] = LightPoses.GetChild(i).GetComponent<LightPoses>();
        }
        CurrentLifeTime = machine.LifeTime;
    }

    #endregion
    /// <summary>
    /// There are three entries, matching LightPosesRYG, and ChangeLights pairs them by index.
    /// </summary>
    [SerializeField] private Transform[] Lights = new Transform[3];
    private LightPoses[] poses = new LightPoses[4];
    private bool IsIdle = true;
    public override void SetInsectTo()
    {
        if (InsectsCount.count > 0)
        {
            CurrentLifeTime = machine.LifeTime;
            animator.SetBool("IsRunning", true);
            IsIdle = false;
            IsInsectInWheel = true;
            InsectsCount.count--;
            IsLifeGoing = true;
            StartCoroutine(MakeEnergy());
            // The position is captured before shaking so the tween can snap back exactly when the
            // shake ends, removing any leftover offset.
            Vector3 startPos = transform.position;
            transform.DOShakePosition(machine.LifeTime, 0.015f, 10, 90).OnComplete(() =>
            {
                transform.DOMove(startPos, 0.1f);
            });
            // The emitter is created lazily on the first feed and reused afterwards.
            if (emitter == default(StudioEventEmitter))
            {
                emitter = AudioManager.Instance.InitializeEventEmmiter(FMODEvents.instance.WheelIdle, gameObject);
            }
            emitter.Play();
        }
    }
    private StudioEventEmitter emitter;
    private void Update()
    {
        if (IsLifeGoing)
        {
            LifeTime();
        }
        // Once the run ends, the special light is hidden even if it is mid-fade.
        if (!IsLifeGoing && SpecialLight.gameObject.activeSelf)
        {
            SpecialLight.gameObject.SetActive(false);
        }
        if (SpecialLight.gameObject.activeSelf)
        {
            // The intensity drops 50 per second. From the 20 set in ChangeLights, the clamp cuts
            // it to 15 on the first frame, and it reaches 0 about 0.3 s later.
            SpecialLightComp.intensity -= Time.deltaTime * 50;
        }
        SpecialLightComp.intensity = Mathf.Clamp(SpecialLightComp.intensity, 0, 15f);
    }
    protected override void LifeTime()
    {
        CurrentLifeTime -= Time.deltaTime;
        if (CurrentLifeTime <= 0)
        {
            Death();
        }
    }
    protected override void Death()
    {
        StartCoroutine(CoolDown());
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.InsectDeath, transform.position);
        IsLifeGoing = false;
        // IsDeath stays set until GoToIdle clears it together with IsRunning.
        animator.SetBool("IsDeath", true);
        emitter.Stop();
    }
    public void GoToIdle()
    {
        animator.SetBool("IsDeath", false);
        animator.SetBool("IsRunning", false);
        // Returns the indicator lights to the first layout, poses[0].
        GetFrameToChangeLights(1);
        IsIdle = true;
    }
    /// <summary>
    /// Same payout loop as the stove: a tick that started before expiry still adds energy, then the
    /// shared increasing flag is cleared.
    /// </summary>
    protected override IEnumerator MakeEnergy()
    {
        while (CurrentLifeTime > 0)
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
        IsInsectInWheel = false;


    }

    private bool IsLightOnRightPlace = true;
    public void ChangeLights(LightPoses pos, bool IsSpecial)
    {
        if (IsSpecial)
        {
            SpecialLightComp.intensity = 20f;
            SpecialLight.gameObject.SetActive(true);
        }
        for (int i = 0; i < Lights.Length; i++)
        {
            // Only the three RYG positions are applied; the pose's SpecialLightPos and LightPosesA
            // are not read here.
            Lights[i].localPosition = pos.LightPosesRYG[i];
        }
    }
    /// <summary>
    /// Frame is 1-based: 1, 2 and 4 select poses[0], poses[1] and poses[3], while 3 selects
    /// poses[2] and flashes the special light. A frame outside 1–4 throws IndexOutOfRangeException.
    /// </summary>
    public void GetFrameToChangeLights(int Frame)
    {
        if (Frame != 3)
        {
            ChangeLights(poses[Frame - 1], false);
        }
        else
        {
            ChangeLights(poses[Frame - 1], true);
        }
    }
    private void BadEnd()
    {
        Fire.gameObject.SetActive(true);
    }
}
