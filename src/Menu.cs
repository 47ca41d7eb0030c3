/*
 * Main menu button handlers: Play loads the "World" scene and Quit exits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public void Play()
    {
        SceneManager.LoadScene("World");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
