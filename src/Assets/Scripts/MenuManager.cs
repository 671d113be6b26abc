/*
 * Runs the menu. On start it makes sure the project folder exists under Documents. RegisterPlayer
 * checks the form, refuses an id whose folder already exists, and copies the entries into
 * PlayerData. It then creates the participant folder and starts CSVBuilder.BuildFile, which writes
 * into that folder. Errors are shown in the pop panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using TMPro;
using System.IO;

public class MenuManager : MonoBehaviour
{
    [Header("Folder")]
    [SerializeField] private string folderName;
    [Space]
    [SerializeField] private InputField[] inputs;
    [SerializeField] private Dropdown drop;

    [Header("Warnings")]
    [SerializeField] private GameObject pop;
    private void Start()
    {
        CheckFolder();
    }

    private void CheckFolder()
    {
        string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace(@"\", "/");
        path += "/Experimentos Demo Lab/" + folderName + "/";

        try
        {
            if (!Directory.Exists(path))
            {
                // With the trailing slash, GetDirectoryName returns the folder itself, so
                // ".../Experimentos Demo Lab/X/" creates ".../Experimentos Demo Lab/X", along with
                // any missing parent folders.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
        }
        catch (Exception ex)
        {
            pop.SetActive(true);
            pop.GetComponentInChildren<TMP_Text>().text = ex.Message;
            Debug.Log(ex);
        }

        
    }

    public void LoadScene(string scene)
    {
        Loading.scene = scene;
        SceneManager.LoadScene(1);
    }

    public void RegisterPlayer()
    {
        try
        {
            // The form needs inputs[0] as the id and inputs[1] as the age; dropdown value 0 counts
            // as no choice.
            if (inputs[0].text == "" || inputs[1].text == "" || drop.value == 0)
            {
                pop.GetComponentInChildren<TMP_Text>().text = "Debe ingresar todos los datos";
                pop.SetActive(true);

                return;
            }
            else
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace(@"\", "/");
                path += "/Experimentos Demo Lab/" + folderName + "/" + inputs[0].text + "/";

                // An existing folder means the id was already registered, so registering again
                // would overwrite that participant's CSV.
                if (Directory.Exists(path))
                {
                    pop.GetComponentInChildren<TMP_Text>().text = "El jugador ya existe";
                    pop.SetActive(true);
                }
                else
                {
                    PlayerData.id = inputs[0].text;
                    PlayerData.gender = drop.options[drop.value].text;
                    PlayerData.age = inputs[1].text;
                    PlayerData.date = DateTime.Now.ToLongDateString();

                    PlayerPrefs.SetInt("IsStarted", 1);

                    // The folder must exist before BuildFile opens its StreamWriter.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    StartCoroutine(CSVBuilder.BuildFile(folderName));
                }

                // Inputs are cleared both after a successful registration and after a duplicate
                // id.
                foreach(var input in inputs)
                {
                    input.text = null;
                }   
            }
        }
        catch (Exception ex)
        {
            pop.GetComponentInChildren<TMP_Text>().text = ex.Message;
            pop.SetActive(true);
            Debug.Log(ex);
        }
    }

    public void CloseApp()
    {
        Application.Quit();
    }
}
