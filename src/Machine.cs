using System.Collections;
using UnityEngine;

/// <summary>
/// Defines what each insect-powered machine supplies: its stats asset, the feeding entry point, the
/// timer tick, death, and the energy and cooldown coroutines.
/// </summary>
public abstract class Machine : MonoBehaviour
{
    protected abstract WheelEnergy machine { get; }
    public abstract void SetInsectTo();
    protected abstract void LifeTime();
    protected abstract void Death();
    protected abstract IEnumerator MakeEnergy();
    protected abstract IEnumerator CoolDown();
}
