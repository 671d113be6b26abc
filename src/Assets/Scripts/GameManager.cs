/*
 * Runs one test scene. Awake registers a single instance and writes the expected sequence of index
 * letters into PlayerData. EndCondition finishes the test: it freezes the LineDrawer stopwatch
 * into PlayerData.time, appends the results through CSVBuilder.AddData and disables drawing. It
 * then renders the camera into a temporary texture and saves it as a PNG next to the CSV, and
 * shows the end panel once the PNG is saved.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [SerializeField] private LineDrawer drawer;
    [SerializeField] private GameObject endGamePanel;
    [Space]
    [SerializeField] private Index[] indexes;
    [HideInInspector] public int Count { get { return indexes.Length; } }

    public int actualIndx;
    [SerializeField] private string testName;
    [HideInInspector] private Camera cam;

    [HideInInspector] private bool capture;

    private Coroutine shot;

    private string path;

    private void Awake()
    {
        // Read once here; the PNG is saved under this folder.
        path = PlayerData.path;

        // A second GameManager destroys its own GameObject but still runs the rest of Awake.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        string sequence = "";
        for (int i = 0; i < indexes.Length; i++)
        {
            // Letter plus a char builds strings such as "A-B-C-", ending in a trailing dash.
            sequence += indexes[i].Letter + '-';
        }
        PlayerData.sequence = sequence;
        
        cam = Camera.main;
        if (shot != null)
        {
            StopCoroutine(shot);
            shot = null;
        }
    }

    public void EndCondition()
    {
        drawer.stopWatch.Stop();
        // Example: 1 min 5.237 s is formatted as "01:05.23".
        PlayerData.time = drawer.stopWatch.Elapsed.ToString(@"mm\:ss\.ff");

        drawer.enabled = false;
        // StartCoroutine runs AddData up to its first yield right away, so the CSV block is
        // written before the capture starts.
        StartCoroutine(CSVBuilder.AddData(testName));
        
        TakeCapture();

        enabled = false;
    }

    private IEnumerator Screenshot()
    {
        // Waiting for end of frame lets the camera finish rendering into the temporary target
        // texture set by TakeCapture.
        yield return new WaitForEndOfFrame();

        if (capture)
        {
            capture = false;

            RenderTexture targetTexture = cam.targetTexture;

            Texture2D renderResult = new Texture2D(targetTexture.width, targetTexture.height, TextureFormat.ARGB32, false);
            Rect rect = new Rect(0, 0, targetTexture.width, targetTexture.height);

            RenderTexture.active = targetTexture;
            renderResult.ReadPixels(rect, 0, 0);
            RenderTexture.active = null;

            byte[] byteArray = renderResult.EncodeToPNG();
            System.IO.File.WriteAllBytes(path + testName + ".png", byteArray);

            // The temporary texture is returned and the camera is set back to render to the
            // screen.
            RenderTexture.ReleaseTemporary(targetTexture);
            cam.targetTexture = null;

            endGamePanel.SetActive(true);
        }
    }

    /// <summary>
    /// Redirects the camera into a screen-sized temporary RenderTexture with a 16-bit depth buffer;
    /// Screenshot reads it back one frame later.
    /// </summary>
    public void TakeCapture()
    {
        capture = true;
        cam.targetTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);

        shot = StartCoroutine(Screenshot());
    }

    /// <summary>
    /// The target name is passed through the static Loading.scene, and then build index 1 is
    /// loaded.
    /// </summary>
    public void LoadScene(string scene)
    {
        Loading.scene = scene;
        SceneManager.LoadScene(1);
    }
}
