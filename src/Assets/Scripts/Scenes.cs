/*
 * Sets Loading.scene to the requested name and loads build index 1, the same handoff used by
 * MenuManager and GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scenes : MonoBehaviour
{
    public void LoadScene(string scene)
    {
        Loading.scene = scene;
        SceneManager.LoadScene(1);
    }
}
