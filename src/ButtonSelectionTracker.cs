/*
 * Swaps this object's Image sprite when a watched Selectable enters or leaves the selected state.
 * Awake looks up the non-public currentSelectionState property by reflection, and Update polls it
 * each frame. On a change, it raises static events that every enabled tracker listens to. Because
 * the events are shared, a change on one tracker's Selectable switches the sprites of all trackers
 * together.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonSelectionTracker : MonoBehaviour
{
    [SerializeField] private Sprite SelectedSPR;
    [SerializeField] private Sprite DeselectedSPR;
    private Image SpriteRend;

    /// <summary>
    /// Per-instance edge flag, so events fire only when the state changes, not on every frame spent
    /// in the same state.
    /// </summary>
    private bool IsSelected;
    public static UnityEvent OnDeselectButton = new UnityEvent();
    public static UnityEvent OnSelectButton = new UnityEvent();
    public Selectable AnySelectable;
    private PropertyInfo _selectableStateInfo;



    private void OnEnable()
    {
        SpriteRend = GetComponent<Image>();
        // Listeners are added on enable and removed on disable, so disabled trackers drop out of
        // the shared events.
        OnSelectButton.AddListener(SelectMethod);
        OnDeselectButton.AddListener(DeselectMethod);
    }

    private void OnDisable()
    {
        OnSelectButton.RemoveListener(SelectMethod);
        OnDeselectButton.RemoveListener(DeselectMethod);
    }

    private void SelectMethod()
    {
        SpriteRend.sprite = SelectedSPR;
    }
    private void DeselectMethod()
    {
        SpriteRend.sprite = DeselectedSPR;
    }
    private void Awake()
    {
       // Awake runs before OnEnable and Update, so the PropertyInfo is ready for the first poll.
       _selectableStateInfo = typeof(Selectable).GetProperty("currentSelectionState", BindingFlags.NonPublic | BindingFlags.Instance);
    }
    void Update()
    {
        // Needs AnySelectable assigned. The boxed enum value is cast to int to match the cases
        // below.
        var _currentSelectionState = (int)_selectableStateInfo.GetValue(AnySelectable);


        // Numbers are the integer values of the internal selection-state enum: 3 selected, 0 normal
        // and 4 disabled; other states leave the sprite unchanged.
        switch (_currentSelectionState)
        {
            case 3:
                if (IsSelected == false)
                {
                    OnSelectButton.Invoke();
                    IsSelected = true;
                    Debug.Log("Selected");

                }
                break;
            case 0:
            case 4:
                if (IsSelected == true)
                {
                    OnDeselectButton.Invoke();
                    IsSelected = false;
                }
                break;


        }




    }




}
