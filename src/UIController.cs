/*
 * Handles the in-game pause panel, score text and scene changes. Pause sets timeScale to 0, and
 * Continue, Restart and Menu restore it to 1; the restore is needed because timeScale carries
 * across scene loads. SetCount is private and is reached through SendMessage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

    public Text count;
    public GameObject pausePanel;

    public void Continue()
    {
        pausePanel.SetActive(false);
        Time.timeScale = 1;
    }

    public void Pause()
    {
        Time.timeScale = 0;
        pausePanel.SetActive(true);
    }

    public void Restart()
    {
        Time.timeScale = 1;
        // Reloads the game scene by name rather than by build index.
        SceneManager.LoadScene("demo city");
    }

    public void Menu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    private void SetCount(int n)
    {
        count.text = n.ToString();
    }
}
