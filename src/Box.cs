/*
 * A trap that counts down from LifeTime after being enabled, then plays a sound, sets its animator
 * to the trapped state and jitters while it holds insects. OpenBox releases them. It builds a pool
 * from the configured prefabs, spawns InsectCount of them at the box position, and flips the box
 * over. It then queues the box on UIButtons.ObjectsToDestroy, which UIButtons destroys after a
 * transition home. Price and InsectCount are fixed values that can be read without an instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Box : MonoBehaviour
{
    [SerializeField] private List<GameObject> InsectsForBox = new List<GameObject>();
    public static int Price => 200;
    public static int InsectCount => 3;
    [SerializeField] private float LifeTime;


    private float CurrentLifeTime;
    private Animator animator;

    public bool IsInsectsInside;

    private SpriteRenderer spriteRenderer;

    private Color color;

    private CustomPool poolForInsects;

    [SerializeField] private Transform BoxForInsects;


    private void OnEnable()
    {
        // Resetting here means a re-enabled box starts its countdown again.
        CurrentLifeTime = LifeTime;
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        color = spriteRenderer.color;
    }
    private void Update()
    {
        CurrentLifeTime -= Time.deltaTime;
        // Update keeps calling CatchInsects after time runs out. Once DestroyBox clears
        // IsInsectsInside, the still-set IsTrapped animator bool is what stops the catch from
        // replaying.
        if(CurrentLifeTime <= 0)
        {
            if (!IsInsectsInside)
                CatchInsects();
        }
    }

    private void CatchInsects()
    {
        if (!animator.GetBool("IsTrapped"))
        {
            AudioManager.Instance.PlayOneShot(FMODEvents.instance.Box, transform.position);
            animator.SetBool("IsTrapped", true);
            // A 50-second shake of strength 0.01 makes the trapped box jitter until OpenBox kills
            // it.
            transform.DOShakePosition(50, 0.01f);
            IsInsectsInside = true;
        }
    }
    public void OpenBox()
    {
        if (IsInsectsInside)
        {

            transform.DOKill();
            poolForInsects = new CustomPool(InsectsForBox.ToArray(), BoxForInsects);
            Sequence Seq = DOTween.Sequence();
            // With InsectCount 3, spawns happen at 0, 0.1 and 0.2 seconds, all before the
            // 0.25-second flip completes.
            StartCoroutine(ActiveInsects());
            Seq.Append(transform.DORotate(new Vector3(0, 0, 180), 0.25f).OnComplete(() => { DestroyBox(); }));
        }
    }
    private IEnumerator ActiveInsects()
    {
        for (int i = 0; i < InsectCount; i++)
        {
            poolForInsects.Get().transform.position = transform.position;
            yield return new WaitForSeconds(0.1f);
        }
    }
    private void DestroyBox()
    {
        IsInsectsInside = false;
        transform.DOKill(transform);
        UIButtons.ObjectsToDestroy.Add(this.gameObject);
    }

    /// <summary>
    /// Appends to the serialized list rather than replacing it, so prefabs set in the Inspector
    /// stay in the pool source.
    /// </summary>
    public void InitializeArray(GameObject[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            InsectsForBox.Add(array[i]);
        }
    }
    public void InitializeBoxForInsects(Transform box)
    {
        BoxForInsects = box;
    }
}
