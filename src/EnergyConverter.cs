/*
 * Sells energy and plays the money feedback. SellEnergy turns every stored energy unit into two
 * money and sets energy to zero; for example, 350 energy adds 700. Both animations play the money
 * particles, either at this object or at a given point. Each one disables ShakingObject during a
 * one-second rotation shake and re-enables it when the tween completes.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class EnergyConverter : MonoBehaviour
{
    [SerializeField] private ParticleSystem Money;
    private ShakingObject shakingObject;
    [SerializeField] TMP_Text Coefficient;
    public static float course = 1;
    private void Start()
    {
        Debug.Log(transform.name);
        shakingObject = GetComponent<ShakingObject>();
    }
    private void Update()
    {
        // course is only displayed here. SellEnergy always uses a fixed factor of 2.
        Coefficient.text = "X " + course.ToString();
    }
    public static void SellEnergy() 
    {
        MoneyCount.count += EnergyCount.Count * 2 ;
        EnergyCount.Count = 0;
    }
    public void Anim() 
    {
        Money.transform.position = transform.position;
        Money.Play();
        shakingObject.enabled = false;
        transform.DOShakeRotation(1, 40, 10).OnComplete(() => { shakingObject.enabled = true; });
    }
    public void BuyAnim(Vector3 pos) 
    {
        Money.transform.position = pos;
        Money.Play();
        shakingObject.enabled = false;
        transform.DOShakeRotation(1, 40, 10).OnComplete(() => { shakingObject.enabled = true; });
    }
}
