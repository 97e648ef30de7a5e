/*
 * Displays stored energy and drives the machine's visuals from it. Each frame it copies
 * IsEnergyIncreasing into the animator. While energy rises it keeps a long, low shake running, and
 * when energy stops it rotates the machine back to zero. It also lights one indicator per digit of
 * Count. Once Count passes 999999, it swaps the number for an error image and light, clears the
 * indicators, doubles the animator speed and starts a stronger shake. IsError makes this happen
 * once.
 */
using System.Collections.Generic;
using TMPro;
using DG.Tweening;
using UnityEngine;

public class EnergyCount : MonoBehaviour
{
    private TMP_Text text;
    public static int Count;
    public static bool IsEnergyIncreasing;

    [SerializeField] private Animator animator;
    /// <summary>
    /// Holds the running shake. Null means none, which is how Update knows to start one.
    /// </summary>
    private Sequence sequence;
    [SerializeField] private Transform[] Lights;
    private static Transform[] StaticLights;

  [SerializeField]  private Transform ErrorImage;
    [SerializeField] private Transform ErrorLight;

    [SerializeField] private int CountLength;

    bool IsError;


    int Index = -1;
    /// <summary>
    /// Static so that RemoveAllLights can reach it. It records which indicators SetActiveLight
    /// switched on.
    /// </summary>
    static List<Transform> list = new List<Transform>();
    private void Start()
    {
        StaticLights = Lights;
        // The static list outlives the scene, so the lights of an earlier game are dropped here.
        list.Clear();
        text = GetComponent<TMP_Text>();
        IsEnergyIncreasing = false;
    }

    private void Update()
    {
       
        text.text = Count.ToString();
        animator.SetBool("IsMakingEnergy", IsEnergyIncreasing);

        if (IsEnergyIncreasing && sequence == null) 
        {
            sequence = DOTween.Sequence();
            sequence.Append(animator.transform.DOShakeRotation(1000, 0.5f ,10));


        }

        if (!IsEnergyIncreasing)
        {
            sequence?.Kill();
            // Runs every frame while energy is idle, restarting the 0.5 s return-to-zero tween
            // each time.
            animator.transform.DORotate(Vector3.zero, 0.5f).OnComplete(new TweenCallback(() =>
            {
                animator.transform.DOKill();
            }));

            sequence = null;
        }
        // The number of digits sets how many indicators glow. For example, 4520 has 4 digits and
        // lights Lights[0] through Lights[3], so Lights needs at least as many entries as digits.
        CountLength = Count.ToString().Length;
        SetActiveLight(CountLength);

        if (Count > 999999 && !IsError) 
        {
            text.gameObject.SetActive(false);
            ErrorImage.gameObject.SetActive(true);
            ErrorLight.gameObject.SetActive(true);
            RemoveAllLights();

            animator.speed = animator.speed * 2f;
            animator.transform.DOKill();
            animator.transform.DOShakeRotation(1000,3, 10);
            IsError = true;
        }

        // Keeps the error image tilted along with the shaking machine.
        ErrorImage.transform.rotation = animator.transform.rotation;
    }

    private void SetActiveLight(int index) 
    {
        if (Count < 999999)
        {
            for (int i = 0; i < index; i++)
            {
                if (!Lights[i].gameObject.activeSelf)
                {
                    Lights[i].gameObject.SetActive(true);
                    list.Add(Lights[i]);
                }
            }
            if (list.Count > index)
            {
                for (int i = list.Count - 1; i >= index; i--)
                {
                    Lights[i].gameObject.SetActive(false);
                    list.Remove(Lights[i]);
                }
            }
        }
    }

    public static void RemoveAllLights() 
    {
        for (int i = 0; i < list.Count; i++) 
        {
            list[i].gameObject.SetActive(false);
            list.Remove(list[i]);
        }
        for (int i = 0; i < StaticLights.Length; i++)
        {
            StaticLights[i].gameObject.SetActive(false);
            if (list.Contains(StaticLights[i]))
            {
                list.Remove(StaticLights[i]);
            }
        }
    }
}
