/*
 * Menu button handlers: Play loads the scene named "Game", and Exit quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class MenuUIManager : MonoBehaviour
{
    public void ClickPlayButton()
    {
        SceneManager.LoadScene("Game");
    }
    public void ClickExitButton()
    {
        Application.Quit();
    }
}
