using UnityEngine;

/// <summary>
/// Marks a pit as holding an insect; SpawnInsect sets the flag and nothing here clears it.
/// </summary>
public class InsectPit : MonoBehaviour
{
    public bool IsInsectInside = false;
    public void SpawnInsect()
    {
        IsInsectInside = true;
    }
}
