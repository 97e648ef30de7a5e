/*
 * Lets the player place a machine. StartPut shows a preview object that follows the mouse each
 * frame, tinted green or red by the static IsCanPut flag. A right click while placement is allowed
 * hides the preview and instantiates the prefab whose name matches the preview's name, at the
 * preview's position.
 */
using UnityEngine;
using DG.Tweening;

public class PutMachine : MonoBehaviour
{
    [SerializeField] GameObject WheelPrefab;
    [SerializeField] GameObject BoxPrefab;
    [SerializeField] GameObject DiggerPrefab;
    [SerializeField] GameObject StovePrefab;
    [SerializeField] GameObject YactorPrefab;
    [SerializeField] GameObject UpgraderPrefab;

    Transform ObjectToPut;
    SpriteRenderer sprRend;


    public static bool IsPutting = false;
    public static bool IsCanPut = true;


    public void StartPut(Transform obj)
    {
        ObjectToPut = obj;
        sprRend = obj.GetComponent<SpriteRenderer>();
        ObjectToPut.gameObject.SetActive(true);
        IsPutting = true;
        // A very long shake keeps the preview wobbling for the whole placement; the last
        // placement's shake is killed first.
        obj.transform.DOKill();
        obj.transform.DOShakeRotation(1000, 1, 10, 90, true);
    }

    private void Update()
    {
        if(IsPutting) Put();

        if(IsCanPut && IsPutting) MakeGreen(); 

        if(!IsCanPut && IsPutting) MakeRed();

        // Mouse button 1 is the right button; while IsCanPut is false the click is ignored and the
        // preview keeps following the cursor.
        if(Input.GetMouseButtonDown(1) && IsCanPut && IsPutting)
        {
            IsPutting = false;
            ObjectToPut.gameObject.SetActive(false);
            PutMachines(ObjectToPut.name);
        }
    }

    private void Put()
    {
        Vector3 mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint with a zero-depth mouse position gives the camera's own z, so z is
        // reset to 0 to keep the preview on the 2D plane.
        ObjectToPut.position = new Vector3(mousepos.x, mousepos.y, 0);
    }

    private void MakeGreen()
    {
        sprRend.color = Color.green;
    } 

    private void MakeRed()
    {
        sprRend.color = Color.red;
    }

    /// <summary>
    /// Matching is on exact GameObject names: a name outside these six spawns nothing, and the name
    /// "Yaktor" maps to YactorPrefab.
    /// </summary>
    private void PutMachines(string name)
    {
        if(name == "Wheel") Instantiate(WheelPrefab, ObjectToPut.position, Quaternion.identity);
        if(name == "Box") Instantiate(BoxPrefab, ObjectToPut.position, Quaternion.identity);
        if(name == "Digger") Instantiate(DiggerPrefab, ObjectToPut.position, Quaternion.identity);
        if(name == "Stove") Instantiate(StovePrefab, ObjectToPut.position, Quaternion.identity);
        if(name == "Yaktor") Instantiate(YactorPrefab, ObjectToPut.position, Quaternion.identity);
        if(name == "Upgrader") Instantiate(UpgraderPrefab, ObjectToPut.position, Quaternion.identity);
    }
}
