using UnityEngine;

/// <summary>
/// Publishes the scene's machine transforms through static fields in Start, so other classes can
/// reach them without references. They stay null until this Start runs, which is after every Awake.
/// Wheel keeps the underscore on its static field, while the others put it on the serialized one.
/// </summary>
public class MachinesToPut : MonoBehaviour
{
    [SerializeField] private Transform Wheel;
    static public Transform _Wheel;
    [Space]
    [SerializeField] private Transform _Box;
    static public Transform Box;
    [SerializeField] private Transform _Digger;
    static public Transform Digger;
    [SerializeField] private Transform _Stove;
    static public Transform Stove;
    [SerializeField] private Transform _Yactor;
    static public Transform Yactor;
      [SerializeField] private Transform _Upgrader;
    static public Transform Upgrader;
    private void Start()
    {
        _Wheel = Wheel;
        Box = _Box;
        Digger = _Digger;
        Stove = _Stove;
        Yactor = _Yactor;
        Upgrader = _Upgrader;
    }

}
