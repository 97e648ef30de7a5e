using UnityEngine;

/// <summary>
/// Machine stats asset (wheel, stove, reactor): energy per tick, tick interval, price and lifetime.
/// </summary>
[CreateAssetMenu(fileName = "Stove", menuName = "Machines", order = 2)]
public class WheelEnergy : ScriptableObject
{
    public int _EnergyIncreasingValue;
    public float _TimeBetweenGivingEnergy;
    public int _price;
    public float LifeTime;
}
