/*
 * Start-screen buttons: start loads the scene named Level 1 and exit quits the application;
 * listeners are attached once in Start, so both fields must be assigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public Button startButton;
    public Button exitButton;

    void Start()
    {
        startButton.onClick.AddListener(StartGame);
        exitButton.onClick.AddListener(ExitGame);
    }

    private void StartGame()
    {
        SceneManager.LoadScene("Level 1");
    }

    private void ExitGame()
    {
        Debug.Log("Exit button clicked!");
        Application.Quit();
    }
}
