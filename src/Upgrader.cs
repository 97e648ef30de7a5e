using UnityEngine;

/// <summary>
/// Upgrader stats asset: the upgrader machine's price, and per upgrade step (UpgraderManager.UpgradeCount,
/// 0 to 4) the money price, the insect price and the energy course it sets.
/// </summary>
[CreateAssetMenu(fileName = "Upgrader", menuName = "Machines", order = 4)]
public class Upgrader : ScriptableObject
{
    public int _price;
    public int[] UpgradePrice = new int[5];
    public int[] InsectsPrice = new int[5];
    public float[] Courses = new float[5];
}
