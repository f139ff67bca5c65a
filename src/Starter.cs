/*
 * Loads the scene named "main" in place of the current scene on start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Starter : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("main");
    }
}
