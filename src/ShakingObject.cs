/*
 * Shakes the rotation for 1000 seconds at the set strength and kills the tween when the object is
 * destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class ShakingObject : MonoBehaviour
{
    [SerializeField] private float Strength;

    private void Start()
    {
        transform.DOShakeRotation(1000, Strength, 10, 90);
    }

    private void OnDestroy()
    {
        transform.DOKill();
    }
}
