/*
 * Loads the scene named in the static scene field asynchronously and shows its progress in the
 * bar. Callers set that field and then load this loader scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class Loading : MonoBehaviour
{
    [SerializeField] private TMP_Text txt;
    [SerializeField] private Image progressBar;
    public static string scene;

    private void Start()
    {
        StartCoroutine(LoadScene(scene));
    }

    private IEnumerator LoadScene(string scene)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(scene);
        // The bar fills with progress at the end of each frame until the load completes and the
        // new scene replaces this one.
        while (op.progress < 1)
        {
            progressBar.fillAmount = op.progress;
            yield return new WaitForEndOfFrame();
        }
    }
}
