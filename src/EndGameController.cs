/*
 * Wires the restart button to load the scene named Level 1 and the exit button to quit the
 * application, which the editor ignores.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndGameController : MonoBehaviour
{
    public Button restartButton;
    public Button exitButton;

    void Start()
    {
        restartButton.onClick.AddListener(RestartGame);
        exitButton.onClick.AddListener(ExitGame);
    }

    void RestartGame()
    {
        SceneManager.LoadScene("Level 1");
    }
    void ExitGame()
    {
        Debug.Log("Exit button clicked!");
        Application.Quit();
    }
}
