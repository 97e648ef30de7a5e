using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays a pickup animation each time the object is enabled. It jumps, then shrinks while flying to
/// the insect counter's image, after which the shared insect tallies are updated. IsValid is true
/// during this run, which is how CustomPool.Get tells the object is in use.
/// </summary>
public class Insect : MonoBehaviour
{
    [SerializeField] private Transform EndPos;
    public Vector3 Scale;
    public bool IsValid;

    void OnEnable()
    {
        ResetParameters();
        StartCoroutine(PickUp());
        IsValid = true;
    }
    IEnumerator PickUp()
    {
        // The WaitForCompletion result is not yielded, so the 0.8 s jump runs alongside the 0.6 s
        // wait.
        transform.DOJump(transform.position + Vector3.up, 1, 1, 0.8f).WaitForCompletion();
        yield return new WaitForSeconds(0.6f);
        DOTween.Sequence().Append(transform.DOScale(0, 0.4f)).Join(transform.DOMove(EndPos.position, 0.4f).OnComplete(() => 
        { 
            gameObject.SetActive(false);
        }));
        // Waiting 0.38 s, just under the 0.4 s tween, counts the insect before the OnComplete
        // deactivation triggers OnDisable and stops this coroutine.
        yield return new WaitForSeconds(0.38f);
        InsectsCount.count++;
        SpawnerInsects.CurrentInsectsCount--;

        IsValid = false;
    }
    private void OnDisable()
    {
        transform.DOKill();
        StopAllCoroutines();
        ResetParameters();
    }
    private void ResetParameters()
    {
        // A Scale left at zero falls back to half size on x and y.
        if (Scale == Vector3.zero)
        {
            transform.localScale = new Vector3(0.5f, 0.5f, 1);
        }
        else
        {
            transform.localScale = Scale;
        }
        EndPos = InsectsCount._ImageInsects;
    }
}
