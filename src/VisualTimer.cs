/*
 * Exposes End, which clears the Clock bool on this object's animator.
 */
using UnityEngine;

public class VisualTimer : MonoBehaviour
{
    private Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void End()
    {
        animator.SetBool("Clock", false);
    }

}
