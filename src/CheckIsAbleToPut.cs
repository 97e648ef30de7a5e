/*
 * Blocks placement while this trigger overlaps any 2D collider and allows it again on exit,
 * through the shared static PutMachine.IsCanPut flag; while UIButtons.IsReturning is true, Update
 * turns the flag off every frame.
 */
using UnityEngine;

public class CheckIsAbleToPut : MonoBehaviour
{
    private void OnTriggerStay2D(Collider2D collision)
    {
        PutMachine.IsCanPut = false;
        Debug.Log(collision.name + "COLLISION");
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        PutMachine.IsCanPut = false;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        PutMachine.IsCanPut = true;
    }
    private void Update()
    {
        if (UIButtons.IsReturning)
        {
            PutMachine.IsCanPut = false;
        }
    }
}
