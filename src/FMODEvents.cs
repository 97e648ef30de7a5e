/*
 * A central catalogue of FMOD event references set in the inspector. Other scripts reach it
 * through the static instance, so they can play or bind sounds without holding their own
 * references.
 */
using FMODUnity;
using UnityEngine;

public class FMODEvents : MonoBehaviour
{
    public static FMODEvents instance;

    [field: Header("SFX")]
    [field: SerializeField] public EventReference Digging { get; private set; }
    [field: SerializeField] public EventReference Click { get; private set; }
    [field: SerializeField] public EventReference InsectDeath { get; private set; }
    [field: SerializeField] public EventReference OfficeMusic { get; private set; }
    [field: SerializeField] public EventReference PaperAppear { get; private set; }
    [field: SerializeField] public EventReference PlusMoney { get; private set; }
    [field: SerializeField] public EventReference MakeStamp { get; private set; }
    [field: SerializeField] public EventReference Riser { get; private set; }
    [field: SerializeField] public EventReference WheelIdle { get; private set; }
    [field: SerializeField] public EventReference Box { get; private set; }
    [field: SerializeField] public EventReference StoveIdle { get; private set; }
    [field: SerializeField] public EventReference YaktorIdle { get; private set; }
    [field: SerializeField] public EventReference DiggerHit { get; private set; }
    [field: SerializeField] public EventReference Smoke { get; private set; }
    [field: SerializeField] public EventReference Shesternya { get; private set; }
    [field: SerializeField] public EventReference ArrayYaktor { get; private set; }


    private void Awake()
    {
        // Assigned in Awake, so every caller's Start sees it, such as ElectricMenuLights binding its
        // Shesternya event. If several of these components exist, the last one to wake wins.
        instance = this;
    }
}
