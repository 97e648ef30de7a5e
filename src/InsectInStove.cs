using System.Collections;
using DG.Tweening;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Runs the stove machine. SetInsectTo spends one collected insect to start a baking cycle that
/// lasts the stove asset's LifeTime. During the cycle, Update counts the timer down and MakeEnergy
/// adds energy at the asset's interval. At zero, Death stops the effects and starts a one-second
/// cooldown before IsInsectInStove clears. Child order matters: child 1 holds particle systems and
/// child 2 a 2D light.
/// </summary>
public class InsectInStove : Machine
{
    Animator animator;
    public bool IsInsectInStove;
    [SerializeField] private float CurrentLifeTime;
    private bool IsLifeGoing;
    private StudioEventEmitter emitter;
    private UnityEngine.Rendering.Universal.Light2D light;
    [SerializeField] private Vector2 FireScale;
    [SerializeField] private FirePrefabReference FirePrefabReference;
    private GameObject FirePrefab;
    private GameObject Fire;
    protected override WheelEnergy machine
    {
        // Stats come from the shared asset published by GetMachinesScriptableObjects, so every
        // stove reads the same values.
        get => GetMachinesScriptableObjects.GetStove();
    }
    private void Start()
    {
        FirePrefab = FirePrefabReference.FirePrefab;
        // The fire object is created here, hidden, and only shown when the timer reports a bad
        // ending.
        Timer.OnBadEnd.AddListener(BadEnd);
        Fire = Instantiate(FirePrefab, transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(-28f, 28f))));
        Fire.transform.localScale = FireScale;
        light = transform.GetChild(2).GetComponent<UnityEngine.Rendering.Universal.Light2D>();
        animator = GetComponent<Animator>();
        CurrentLifeTime = machine.LifeTime;
        // Created once here and reused by every Play and Stop that follows.
        emitter = AudioManager.Instance.InitializeEventEmmiter(FMODEvents.instance.StoveIdle, gameObject);
    }

    public override void SetInsectTo()
    {
        // With no insects collected the call does nothing, so this path never drives the counter
        // below zero.
        if (InsectsCount.count > 0)
        {
            CurrentLifeTime = machine.LifeTime;
            animator.SetBool("IsBaking", true);
            IsInsectInStove = true;
            InsectsCount.count--;
            IsLifeGoing = true;
            ParticlesAction(false);
            StartCoroutine(MakeEnergy());
            light.enabled = true;
            emitter.Play();
            // A 1000-second shake acts as a continuous rumble until Death rotates back to zero and
            // kills the transform's tweens.
            transform.DOShakeRotation(1000, 0.3f, 10, 90, true);
        }

    }

    private void Update()
    {
        if (IsLifeGoing)
        {
            LifeTime();
        }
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
        IsLifeGoing = false;
        animator.SetBool("IsBaking", false);
        ParticlesAction(true);
        emitter.Stop();
        light.enabled = false;
        // The tweens are killed only when this return rotation completes, so the shake ends
        // without cutting the return short.
        transform.DORotate(Vector3.zero, 0.5f).OnComplete(() =>
        {
            transform.DOKill();
        });
    }
    public void GoToIdle()
    {
        animator.SetBool("IsBaking", false);
    }
    protected override IEnumerator MakeEnergy()
    {
        // The timer is checked only after each wait, so a tick that started before the timer ran
        // out still pays out.
        while (CurrentLifeTime > 0)
        {
            yield return new WaitForSeconds(machine._TimeBetweenGivingEnergy);
            // Example: an _EnergyIncreasingValue of 5 at course 1.5 adds (int)7.5 = 7 per tick,
            // because the cast truncates.
            EnergyCount.Count += (int)(machine._EnergyIncreasingValue * EnergyConverter.course);
            EnergyCount.IsEnergyIncreasing = true;
        }
        // Clears the flag that all machines share, even if another machine is still producing.
        EnergyCount.IsEnergyIncreasing = false;
        yield return null;
    }
    protected override IEnumerator CoolDown()
    {
        yield return new WaitForSeconds(1);
        IsInsectInStove = false;
    }
    private void ParticlesAction(bool stop)
    {
        // Walks the children of child 1, each of which needs a ParticleSystem component.
        foreach (Transform Childpart in transform.GetChild(1))
        {
            if (stop)
            {
                Childpart.GetComponent<ParticleSystem>().Stop();
            }
            else
            {
                Childpart.GetComponent<ParticleSystem>().Play();
            }
        }
    }
    private void BadEnd()
    {
        Fire.gameObject.SetActive(true);
    }
}
