/*
 * Overrides the volume of every FMOD emitter whose collider is inside this object's 2D trigger.
 * Entering the trigger adds the emitter to the list. Update then sets each tracked instance to the
 * shared EmittersVolume every frame. Leaving the trigger restores full volume and drops the
 * emitter.
 */
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class ObjectSpatializerChecker : MonoBehaviour
{
    [Range(0,1)]
    public static float EmittersVolume;

    private List<StudioEventEmitter> emitters = new List<StudioEventEmitter>();
    private void OnTriggerEnter2D(Collider2D collision)
    {
        StudioEventEmitter eventEmitter = collision.GetComponent<StudioEventEmitter>();
        if (eventEmitter != null)
        {
            emitters.Add(eventEmitter);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        StudioEventEmitter eventEmitter = collision.GetComponent<StudioEventEmitter>();
        // Contains also filters out colliders with no emitter, because their null result is never
        // in the list.
        if (emitters.Contains(eventEmitter))
        {
            RemoveFromEmitters(eventEmitter);
        }
    }

    private void RemoveFromEmitters(int index) 
    {
        StudioEventEmitter eventEmitter = emitters[index];
        eventEmitter.EventInstance.setVolume(1f);
        emitters.Remove(eventEmitter);
    }
    private void RemoveFromEmitters(StudioEventEmitter emitter)
    {
        emitter.EventInstance.setVolume(1f);
        emitters.Remove(emitter);
    }

 
    private void Update()
    {
        ChangeEmittersVolume();
    }
    private void ChangeEmittersVolume()
    {
        foreach (StudioEventEmitter emitter in emitters)
        {
            emitter.EventInstance.setVolume(EmittersVolume);
        }
    }
}
