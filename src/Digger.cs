/*
 * A machine that, while alive, re-spawns its first child Insect at its own position and at a small
 * scale every TimeBetweenGivingInsects seconds. When LifeTime runs out, Death marks it dead and
 * plays smoke particles and an FMOD emitter. After 1.5 seconds it stops the animator, shakes, and
 * queues the object on UIButtons.ObjectsToDestroy. Child order matters: index 0 is the insect, 1
 * the smoke and 2 the light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMODUnity;
using UnityEngine.Rendering.Universal;

public class Digger : MonoBehaviour
{
    [SerializeField] private float LifeTime;
    private float CurrentLifeTime;
    [SerializeField] private float TimeBetweenGivingInsects;
    private float CurrentTime;
    private Insect insect;
    public static int Price => 750;
    public static int InsectsCount => 1;

    private Animator animator;

    private ParticleSystem Smoke;
    private bool IsDead;
    private StudioEventEmitter emmiter;
    private Light2D light;

    void OnEnable()
    {
        CurrentLifeTime = LifeTime;
        insect = transform.GetChild(0).GetComponent<Insect>();
        Smoke = transform.GetChild(1).GetComponent<ParticleSystem>();
        animator = GetComponent<Animator>();
        emmiter = AudioManager.Instance.InitializeEventEmmiter(FMODEvents.instance.Smoke, gameObject);
        light = transform.GetChild(2).GetComponent<Light2D>();
    }

    void Update()
    {
        CurrentLifeTime -= Time.deltaTime;
        CurrentTime +=Time.deltaTime;

        // IsDead is set before Death's first yield, so the coroutine starts only once and giving
        // insects stops on the same frame.
        if (CurrentLifeTime <= 0 && !IsDead)
        {
            StartCoroutine(Death());
        }

        // GiveInsect resets CurrentTime to zero, so insects appear at a fixed interval.
        if (CurrentTime >= TimeBetweenGivingInsects && !IsDead)
        {
            GiveInsect();
        }
    }

    private IEnumerator Death()
    {
        IsDead = true;
        Smoke.gameObject.SetActive(true);
        Smoke.Play();
        emmiter.Play();

        yield return new WaitForSeconds(1.5f);
        animator.enabled = false;
        transform.DOShakePosition(1.5f, 0.05f);
        UIButtons.ObjectsToDestroy.Add(this.gameObject);


    }
    private void GiveInsect()
    {
        CurrentTime = 0;
        insect.transform.position = this.transform.position;
        // The same child is reused, so each call moves and rescales one insect rather than
        // creating a new one.
        insect.Scale = new Vector3(0.1f,0.1f,1);
        insect.gameObject.SetActive(true);
    }

    public void PlaySound()
    {
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.DiggerHit, transform.position);
    }
    public void ChangeLightOuter(float outer)
    {
        light.pointLightOuterRadius = outer;
    }

    private void OnDestroy()
    {
        // Stops the emitter obtained in OnEnable, including when the object is destroyed through
        // ObjectsToDestroy.
        emmiter.Stop();
    }


}
