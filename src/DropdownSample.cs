/*
 * On a button click, writes both dropdowns' selected indices to the text. If the placeholder
 * dropdown's value is -1, meaning nothing is selected yet, it shows an error instead.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text = default;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder = default;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder = default;

    public void OnButtonClick()
    {
        text.text = dropdownWithPlaceholder.value > -1 ? ("Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value) : "Error: Please make a selection";
    }
}
