using TMPro;
using UnityEngine;

/// <summary>
/// The shop window that E opens at home and in the insect zone. Wheel, stove, reactor and upgrader are
/// paid at once and placed through PutMachine; Box and Digger are paid and placed after the trip to the
/// other place. It also holds the upgrader menu that UpgraderManager fills and Upgrade buys from.
/// </summary>
public class Shop : MonoBehaviour
{
    public static bool IsShopOpen;
    public static Transform _UpgraderMenu;
    public static TMP_Text _UpgradePrice;
    public static TMP_Text _UpgradeInsectsPrice;
    public static TMP_Text _OldCoefficent;
    public static TMP_Text _NewCoefficent;

    [SerializeField] private Transform ShopWindow;
    [SerializeField] private Transform UpgraderMenu;
    [SerializeField] private TMP_Text UpgradePrice;
    [SerializeField] private TMP_Text UpgradeInsectsPrice;
    [SerializeField] private TMP_Text OldCoefficent;
    [SerializeField] private TMP_Text NewCoefficent;
    [SerializeField] private UIButtons buttons;
    [SerializeField] private PutMachine putMachine;

    private void Awake()
    {
        // Statics outlive the scene, so they are set again for this one.
        IsShopOpen = false;
        _UpgraderMenu = UpgraderMenu;
        _UpgradePrice = UpgradePrice;
        _UpgradeInsectsPrice = UpgradeInsectsPrice;
        _OldCoefficent = OldCoefficent;
        _NewCoefficent = NewCoefficent;
    }

    private void OnEnable()
    {
        UIButtons.OnShopOpen.AddListener(OpenShop);
        UIButtons.OnShopOpenI.AddListener(OpenShop);
        UIButtons.OnShopClose.AddListener(GetOutFromShop);
        Raycaster.OnSettingsClosed.AddListener(CloseUpgraderMenu);
    }

    private void OnDisable()
    {
        UIButtons.OnShopOpen.RemoveListener(OpenShop);
        UIButtons.OnShopOpenI.RemoveListener(OpenShop);
        UIButtons.OnShopClose.RemoveListener(GetOutFromShop);
        Raycaster.OnSettingsClosed.RemoveListener(CloseUpgraderMenu);
    }

    private void OpenShop()
    {
        ShopWindow.gameObject.SetActive(true);
        IsShopOpen = true;
    }

    public void GetOutFromShop()
    {
        ShopWindow.gameObject.SetActive(false);
        IsShopOpen = false;
    }

    /// <summary>
    /// Shop button: Wheel, Stove, Yaktor, Upgrader, Box or Digger. Too little money buys nothing.
    /// </summary>
    public void Buy(string name)
    {
        if (name == "Box" || name == "Digger")
        {
            int price = name == "Box" ? Box.Price : Digger.Price;
            if (MoneyCount.count < price || UIButtons.IsReturning || PutMachine.IsPutting)
            {
                return;
            }
            MoneyCount.count -= price;
            UIButtons.CurrCoroutine = buttons.StartCoroutine(buttons._ReturnToBase(name));
            return;
        }
        Transform machine = null;
        int cost = 0;
        if (name == "Wheel") { machine = MachinesToPut._Wheel; cost = GetMachinesScriptableObjects.GetWheel()._price; }
        if (name == "Stove") { machine = MachinesToPut.Stove; cost = GetMachinesScriptableObjects.GetStove()._price; }
        if (name == "Yaktor") { machine = MachinesToPut.Yactor; cost = GetMachinesScriptableObjects.GetYactor()._price; }
        if (name == "Upgrader") { machine = MachinesToPut.Upgrader; cost = GetMachinesScriptableObjects.GetUpgrader()._price; }
        if (machine == null || MoneyCount.count < cost || PutMachine.IsPutting)
        {
            return;
        }
        MoneyCount.count -= cost;
        GetOutFromShop();
        putMachine.StartPut(machine);
    }

    /// <summary>
    /// Upgrader menu button: pays the current step's price in money and insects and sets its course.
    /// </summary>
    public void Upgrade()
    {
        Upgrader upgrader = GetMachinesScriptableObjects.GetUpgrader();
        int step = UpgraderManager.UpgradeCount;
        if (MoneyCount.count < upgrader.UpgradePrice[step] || InsectsCount.count < upgrader.InsectsPrice[step])
        {
            return;
        }
        MoneyCount.count -= upgrader.UpgradePrice[step];
        InsectsCount.count -= upgrader.InsectsPrice[step];
        EnergyConverter.course = upgrader.Courses[step];
        UpgraderManager.UpgradeCount++;
        CloseUpgraderMenu();
    }

    private void CloseUpgraderMenu()
    {
        UpgraderManager.IsOpen = false;
        _UpgraderMenu.gameObject.SetActive(false);
    }
}
