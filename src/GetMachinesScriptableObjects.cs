using UnityEngine;

/// <summary>
/// Copies the inspector-assigned machine assets into static fields in Awake so any class can fetch
/// them through the static getters, as the machine classes do for their stats; calls made before
/// this Awake return null.
/// </summary>
public class GetMachinesScriptableObjects : MonoBehaviour
{
    [SerializeField] private WheelEnergy wheel;
    static private WheelEnergy Wheel;
    [Space]
    [SerializeField] private WheelEnergy stove;
    static private WheelEnergy Stove;
    [Space]
    [SerializeField] private WheelEnergy yactor;
    static private WheelEnergy Yactor;
    [SerializeField] private Upgrader upgrader;
    static private Upgrader Upgrader;
    void Awake()
    {
        Wheel = wheel;
        Stove = stove;
        Yactor = yactor;
        Upgrader = upgrader;
    }
    public static WheelEnergy GetWheel()
    {
        return Wheel;
    }
    public static WheelEnergy GetStove()
    {
        return Stove;
    }
    public static WheelEnergy GetYactor()
    {
        return Yactor;
    }
    public static Upgrader GetUpgrader()
    {
        return Upgrader;
    }
}
