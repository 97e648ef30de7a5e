/*
 * Holds one fire prefab as an asset made from the editor menu, so scene objects can share it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReferenceToFirePrefab", menuName = "References")]
public class FirePrefabReference : ScriptableObject
{
    public GameObject FirePrefab;
}
