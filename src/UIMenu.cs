/*
 * Handles the main menu buttons: quit, play and settings each play a click sound at the given
 * transform before acting. Escape or the done button hides the settings window, and a toggle
 * switches vertical sync.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMenu : MonoBehaviour
{
    [SerializeField] private GameObject SettingsWindow;
    [SerializeField] private Toggle toggle;

    private void Awake()
    {
        QualitySettings.vSyncCount = 1;
    }

    public void QuitGame(Transform pos)
    {
        Click(pos);
        Application.Quit();
    }

    public void PlayGame(Transform pos)
    {
        Click(pos);
        // Loads the scene that follows this one in the build order; for example, a menu at index 0
        // loads index 1.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void GoToSettings(Transform pos)
    {

        Click(pos);
        SettingsWindow.SetActive(true);
    }

    public void DoneInSettings()
    {
        SettingsWindow.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DoneInSettings();
        }
    }

    public void ChangeVsync()
    {
        // A checked toggle keeps one sync per frame, the value Awake sets, as the game's toggle does.
        // Unchecked turns vertical sync off (0).
        if (toggle.isOn)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
    }

    private void Click(Transform pos)
    {
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.Click, pos.position);
    }
}
