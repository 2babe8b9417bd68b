/*
 * Drives the main menu. While enabled it publishes itself and its message window through static
 * fields, and it forwards level loads to World. Escape returns from the stage or settings panel to
 * the main panel.
 */
using UnityEngine;


public class MainMenuCtrl : MonoBehaviour
{

    public static MainMenuCtrl mainMenuCtrl;
    [SerializeField]
    private UIMessageWindow messageWindow;

    public GameObject mainMenuPanel;
    public GameObject stagesPanel;
    public GameObject settingsPanel;

    private int currentSelectedLevelToLoad;

    private void OnEnable()
    {
        UIMessageWindow.uiMessageWindow = messageWindow;
        mainMenuCtrl = this;
    }

    private void OnDisable()
    {
        mainMenuCtrl = null;
    }

    public void LoadLevel(int level)
    {
        World.world.LoadLevel(level);
    }

    public void ResetPlayerPrefs()
    {
        // Erases every saved preference, including the "Music" setting that MusicController reads.
        PlayerPrefs.DeleteAll();
    }

    protected void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            stagesPanel.SetActive(false);
            settingsPanel.SetActive(false);
            mainMenuPanel.SetActive(true);
        }
    }
}
