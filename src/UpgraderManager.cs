/*
 * Opens the upgrade menu only while the game is unpaused. It fills the shop labels with the price,
 * insect price and new rate at index UpgradeCount of the upgrader data, next to the converter's
 * current rate.
 */
using UnityEngine;

public class UpgraderManager : MonoBehaviour
{
    public static bool IsOpen;
    public static int UpgradeCount = 0;

    private Upgrader upgrader;

    private void Start()
    {
        upgrader = GetMachinesScriptableObjects.GetUpgrader();
    }

    public void OpenUpgraderMenu()
    {
        if (Time.timeScale > 0f)
        {
            IsOpen = true;
            GetCurrentUpgrade(UpgradeCount);
            Shop._UpgraderMenu.gameObject.SetActive(true);

            AudioManager.Instance.PlayOneShot(FMODEvents.instance.Click, transform.position);
        }
    }

    private void OnDestroy()
    {
        // Static fields outlive the scene, so they are reset here and the next load starts at the
        // first upgrade and course.
        IsOpen = false;
        UpgradeCount = 0;
        EnergyConverter.course = 1;
    }

    private void GetCurrentUpgrade(int count)
    {
        Shop._UpgradePrice.text = upgrader.UpgradePrice[count].ToString();
        Shop._UpgradeInsectsPrice.text = upgrader.InsectsPrice[count].ToString();
        Shop._OldCoefficent.text = "X " + EnergyConverter.course.ToString();
        Shop._NewCoefficent.text = "X " + upgrader.Courses[count].ToString();
    }
}
