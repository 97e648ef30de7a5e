/*
 * Handles screen-level UI. This covers the fade-to-black transition that moves the camera between
 * the home area and the insect zone, the E key that opens or closes the shop, quitting, and the
 * vsync toggle. The transition flips InsectsZone.IsInHome when the fade-in completes. Afterwards,
 * if the player is home, it destroys the objects queued on the static ObjectsToDestroy list.
 * Static flags and events are shared with other classes: IsReturning blocks overlapping
 * transitions, while OnHomeComing, OnInsectsZoneComing and the shop events let listeners react.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIButtons : MonoBehaviour
{
    [SerializeField] private Transform CameraPosH;
    [SerializeField] private Transform CameraPosI;
    [SerializeField] private CanvasGroup BlackImage;
    [SerializeField] private CameraMovevement CameraMovevement;
    /// <summary>
    /// Stays true for the whole transition. ReturnToBase and both coroutine versions check it, so
    /// only one transition runs at a time.
    /// </summary>
    public static bool IsReturning;
    [SerializeField] private PutMachine PutMachine;
    [SerializeField] private Shop shop;
    [SerializeField] private Toggle toggle;
    /// <summary>
    /// StopReturning stops whatever coroutine is stored here. This class reads the handle but does
    /// not set it.
    /// </summary>
    public static Coroutine CurrCoroutine;
    [SerializeField] private Transform GoToShovelText;
    [SerializeField] private Transform ShopT;

    [SerializeField] private Transform TransitionButton;
    
    /// <summary>
    /// Box and Digger add themselves here when they finish. The objects are destroyed in a batch
    /// after a transition ends at home.
    /// </summary>
    public static List<GameObject> ObjectsToDestroy = new List<GameObject>();
    public static UnityEvent OnHomeComing = new UnityEvent();
    public static UnityEvent OnInsectsZoneComing = new UnityEvent();
    public static UnityEvent OnShopOpen = new UnityEvent();
    public static UnityEvent OnShopOpenI = new UnityEvent();

    public static UnityEvent OnShopClose = new UnityEvent();

    private void Awake()
    {
        // Update repeats this clearing every frame in which no shop event fires.
        EventSystem.current.firstSelectedGameObject = null;
    }

    public IEnumerator _ReturnToBase()
    {

        // The click sound plays even when a transition is already running and nothing else
        // happens.
        Click();
        if (!IsReturning && !PutMachine.IsPutting)
        {
            EventSystem.current.SetSelectedGameObject(null);
            IsReturning = true;
            OnHomeComing.Invoke();


            BlackImage.gameObject.SetActive(true);
            // IsInHome is read before the fade, so the destination is the other area: home if
            // away, the insect zone if at home. The flag itself changes only when the 1-second
            // fade-in completes.
            if (!InsectsZone.IsInHome)
            {
                BlackImage.DOFade(1, 1).OnComplete(() =>
                {
                    MoveCamToHome();
                });
            }
            else
            {
                BlackImage.DOFade(1, 1).OnComplete(() =>
                {
                    MoveCamToInsectZone();
                });
            }

            // The 2-second wait outlasts the 1-second fade-in, so the camera has moved and the
            // IsInHome check below sees the new area.
            yield return new WaitForSeconds(2);


            if (InsectsZone.IsInHome)
            {
                DestroyUselessObjects();
            }



            // The wait matches the 2-second fade-out, so IsReturning clears and placing machines
            // is allowed only once the screen is visible again.
            BlackImage.DOFade(0, 2).OnComplete(() =>
            {
                BlackImage.gameObject.SetActive(false);
            });
            yield return new WaitForSeconds(2);
            IsReturning = false;
            PutMachine.IsCanPut = true;

        }
        if (!IsReturning)
        {
            yield return null;
        }

    }

    /// <summary>
    /// Same transition, but one second in it closes the shop and starts placing the named machine.
    /// Any name other than "Box" or "Digger" makes it a plain transition.
    /// </summary>
    public IEnumerator _ReturnToBase(string name)
    {
        Click();
        if (!IsReturning && !PutMachine.IsPutting)
        {
            EventSystem.current.SetSelectedGameObject(null);
            IsReturning = true;
            OnHomeComing.Invoke();


            BlackImage.gameObject.SetActive(true);
            if (!InsectsZone.IsInHome)
            {
                BlackImage.DOFade(1, 1).OnComplete(() =>
                {
                    MoveCamToHome();
                });
            }
            else
            {
                BlackImage.DOFade(1, 1).OnComplete(() =>
                {
                    MoveCamToInsectZone();
                });
            }

            yield return new WaitForSeconds(1);

            if (name == "Box")
            {
                shop.GetOutFromShop();
                this.PutMachine.StartPut(MachinesToPut.Box);
            }
            if (name == "Digger")
            {
                shop.GetOutFromShop();
                this.PutMachine.StartPut(MachinesToPut.Digger);
            }
            yield return new WaitForSeconds(1);


            if (InsectsZone.IsInHome)
            {
                DestroyUselessObjects();
            }




            BlackImage.DOFade(0, 2).OnComplete(() =>
            {
                BlackImage.gameObject.SetActive(false);
            });
            yield return new WaitForSeconds(2);
            IsReturning = false;
            PutMachine.IsCanPut = true;

        }
        if (!IsReturning)
        {
            yield return null;
        }

    }


    /// <summary>
    /// Button entry point. Checking IsReturning here avoids starting a coroutine that would only
    /// play the click.
    /// </summary>
    public void ReturnToBase()
    {
        if (!IsReturning)
        {
            StartCoroutine(_ReturnToBase());
        }
    }

    /// <summary>
    /// Moves both the camera and its clone to the same spot. While
    /// Raycaster.IsMoveToShovelFirstTime is set, the shovel hint is hidden at home and shown in the
    /// insect zone.
    /// </summary>
    private void MoveCamToHome()
    {
        if (Raycaster.IsMoveToShovelFirstTime)
        {
            GoToShovelText.gameObject.SetActive(false);
        }

        ShopT.gameObject.SetActive(false);
        InsectsZone.IsInHome = true;
        CameraMovevement.Clone.position = CameraPosH.position;
        Camera.main.transform.position = CameraPosH.position;

    }

    /// <summary>
    /// Raises OnInsectsZoneComing after the camera has moved. OnHomeComing, by contrast, fires at
    /// the start of every transition, whatever the direction.
    /// </summary>
    private void MoveCamToInsectZone()
    {
        if (Raycaster.IsMoveToShovelFirstTime)
        {
            GoToShovelText.gameObject.SetActive(true);
        }

        ShopT.gameObject.SetActive(false);

        InsectsZone.IsInHome = false;
        CameraMovevement.Clone.position = CameraPosI.position;
        Camera.main.transform.position = CameraPosI.position;
        OnInsectsZoneComing.Invoke();
    }


    /// <summary>
    /// E toggles the shop only while no machine is being placed. At home it opens the shop with
    /// OnShopOpen, and selling blocks only the opening. In the insect zone it uses OnShopOpenI and
    /// is ignored entirely while selling. Each branch returns, so one key press raises at most one
    /// event.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E) && InsectsZone.IsInHome && !PutMachine.IsPutting)
        {
            if (Shop.IsShopOpen)
            {
                OnShopClose.Invoke();
                return;
            }
            if (!Shop.IsShopOpen && !InsectsZone.IsOnSelling)
            {
                OnShopOpen.Invoke();
                return;
            }
        }
        if (Input.GetKeyDown(KeyCode.E) && !InsectsZone.IsInHome && !InsectsZone.IsOnSelling && !PutMachine.IsPutting)
        {
            if (Shop.IsShopOpen)
            {
                OnShopClose.Invoke();
                return;
            }
            if (!Shop.IsShopOpen && !InsectsZone.IsOnSelling)
            {
                OnShopOpenI.Invoke();
                return;
            }
        }
        EventSystem.current.firstSelectedGameObject = null;
    }

    private void DestroyUselessObjects()
    {
        if (ObjectsToDestroy.Count > 0)
        {
            for (int i = 0; i < ObjectsToDestroy.Count; i++)
            {
                // Destroy takes effect at the end of the frame, so the loop sees a stable list.
                Destroy(ObjectsToDestroy[i]);
            }
        }
    }
    public void Quit()
    {
        Click();
        Application.Quit();
    }

    public void ChangeVsync()
    {
        // A count of 1 waits for every display refresh; 0 lets the frame rate run unsynced.
        if (toggle.isOn)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
    }

    public void StopReturning()
    {
        if (CurrCoroutine != null)
        {
            StopCoroutine(CurrCoroutine);
            // The fade is killed without completing, so OnComplete callbacks such as hiding the
            // overlay do not run.
            BlackImage.DOKill(false);
        }
    }

    private void Click()
    {
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.Click, transform.position);
    }
}
