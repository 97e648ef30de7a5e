using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of GameObjects for reuse under a parent transform. Get hands out the first pooled
/// object whose Insect component reports IsValid false. Failing that, it instantiates a new copy of
/// the stored prefab. In both cases the object is moved to _poolPos and activated. Release only
/// deactivates. Instances are made with its constructors.
/// </summary>
public class CustomPool : MonoBehaviour
{
    private List<GameObject> poolObjects;
    private GameObject _prefab;
    public Vector2 _poolPos;
    private Transform box;
    /// <summary>
    /// Instantiates ActiveCount inactive copies under box; with ActiveCount zero the list starts
    /// empty and box stays unset.
    /// </summary>
    public CustomPool(GameObject prefab, int ActiveCount, Transform box)
    {
        _prefab = prefab;
        poolObjects = new List<GameObject>();
        for (int i = 0; i < ActiveCount; i++)
        {
            GameObject particle = Instantiate(prefab);
            particle.gameObject.SetActive(false);
            particle.transform.parent = box;
            this.box = box;
            poolObjects.Add(particle);
        }
    }
    /// <summary>
    /// Adopts existing objects without instantiating. The first element becomes the prefab that
    /// Create copies, so the array must not be empty.
    /// </summary>
    public CustomPool(GameObject[] prefab, Transform box)
    {
        _prefab = prefab[0];
        poolObjects = new List<GameObject>();
        for (int i = 0; i < prefab.Length; i++)
        {
            GameObject particle = prefab[i];
            poolObjects.Add(particle);
            this.box = box;
        }
    }
    public GameObject Get()
    {
        GameObject chosenObject = null;
        foreach (var item in poolObjects)
        {
            // Items lacking an Insect component are never reused by this test, so for them Get
            // falls through to Create.
            if (item.GetComponent<Insect>() && !item.GetComponent<Insect>().IsValid)
            {
                chosenObject = item;
                break;
            }
        }
        if (chosenObject == default(GameObject))
        {
            chosenObject = Create();
        }
        chosenObject.transform.position = _poolPos;
        chosenObject.gameObject.SetActive(true);
        return chosenObject;
    }
    private GameObject Create()
    {
        GameObject GO = Instantiate(_prefab);
        Debug.Log(GO.name);
        GO.transform.parent = box;
        GO.transform.position = _poolPos;
        GO.SetActive(true);
        poolObjects.Add(GO);
        return GO;
    }
    public void Release(GameObject obj)
    {
        obj.gameObject.SetActive(false);
    }
}
