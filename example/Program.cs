// The host's part of the Unity player: builds the scenes in code, plays the user's input and runs frames.
// dotnet run --project example -- ID AGE GENDER [X,Y ...]   (GENDER: the dropdown's option; X,Y: the pen, in screen pixels)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Builds the menu scene and runs one frame, and the build fills Lab's fields with the menu's new
// objects.
Lab.Start();
// GENDER is a dropdown index, so 0 picks the placeholder "Elegir", which the menu treats as
// missing data.
Lab.Register(args[0], args[1], int.Parse(args[2]));
// When the menu has shown its warning panel, as it does for missing data or an existing
// participant, no test is run.
if (Lab.pop.activeSelf)
{
    Console.WriteLine("Warning: " + Lab.pop.GetComponentInChildren<TMP_Text>().text);
}
else
{
    Lab.Open("Senderos");
    // Every argument after the third is one pen point "X,Y" in screen pixels, for example
    // "100,100" for the centre of circle 1, and each point takes one frame.
    Lab.Draw(args.Skip(3).Select(p => p.Split(',')).Select(p => new Vector3(float.Parse(p[0]), float.Parse(p[1]), 0)));
    // Called right after the last point; the next line runs frames until the end panel shows.
    GameManager.instance.EndCondition();
    Lab.Until(() => Lab.endPanel.activeSelf);
    GameManager.instance.LoadScene("Menu");
    // Until the menu scene is built again, Lab.menu still holds the destroyed menu, which compares
    // equal to null; the build then reassigns it.
    Lab.Until(() => Lab.menu != null);
    Console.WriteLine("Participant's folder: " + PlayerData.path);
}
// CloseApp sets Host.quit, and an Until whose condition never holds keeps running frames until
// that flag stops it.
Lab.menu.CloseApp();
Lab.Until(() => false);

/// <summary>
/// Holds the scene builders and the objects they create; each build overwrites these static fields,
/// so after a scene change they hold the new objects, or destroyed ones that compare equal to null.
/// </summary>
public static class Lab
{
    // The circles' centres in screen pixels (800 x 600), in the order 1, A, 2, B, 3.
    public static readonly Vector3[] Circles = { new(100, 100, 0), new(250, 450, 0), new(400, 150, 0), new(550, 450, 0), new(700, 100, 0) };

    public static MenuManager menu;
    public static InputField id, age;
    public static Dropdown gender;
    public static GameObject pop, endPanel;
    public static Image progress;
    public static LineDrawer drawer;

    public static void Start()
    {
        // The scene list is static and Start runs again in every test, so the builders are
        // registered only the first time; index 0 is the menu.
        if (Host.scenes.Count == 0)
        {
            Host.scenes.Add(("Menu", MenuScene));
            Host.scenes.Add(("Loading", LoadingScene));
            Host.scenes.Add(("Senderos", TestScene));
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // One frame delivers Start to the menu's behaviours.
        Host.Frame();
    }

    public static void Register(string idText, string ageText, int option)
    {
        id.text = idText;
        age.text = ageText;
        // option indexes the options built in MenuScene.
        gender.value = option;
        menu.RegisterPlayer();
        Host.Frame();
    }

    public static void Open(string scene)
    {
        menu.LoadScene(scene);
        // Runs frames until GameManager.instance is set, or until Host.quit stops the wait.
        Until(() => GameManager.instance != null);
    }

    // Presses button 0 at the first point, moves one point a frame and releases after the last.
    public static void Draw(IEnumerable<Vector3> points)
    {
        // Set before the first frame while Input.last is still false, so that frame reports a
        // button-down at the first point.
        Input.button0 = true;
        foreach (Vector3 point in points)
        {
            Input.mousePosition = point;
            Host.Frame();
        }
        // The release frame sees button0 false after last was true, which is a button-up; with no
        // points the press and release fall before the same frame and neither is seen.
        Input.button0 = false;
        Host.Frame();
    }

    public static void Until(Func<bool> done)
    {
        // done is checked before each frame, so a condition that is already true runs no frame.
        while (!done() && !Host.quit)
        {
            Host.Frame();
        }
    }

    static GameObject[] MenuScene()
    {
        GameObject root = new GameObject("Menu");
        root.AddComponent<Camera>();
        id = new GameObject("ID", root).AddComponent<InputField>();
        age = new GameObject("Age", root).AddComponent<InputField>();
        gender = new GameObject("Gender", root).AddComponent<Dropdown>();
        // The order fixes the GENDER index: 0 Elegir, 1 Femenino, 2 Masculino, 3 Otro.
        foreach (string option in new[] { "Elegir", "Femenino", "Masculino", "Otro" })
        {
            gender.options.Add(new Dropdown.OptionData(option));
        }
        pop = new GameObject("Warning", root);
        new GameObject("Text", pop).AddComponent<TMP_Text>();
        // Hidden until the menu shows a warning; its text child is still found through
        // GetComponentInChildren.
        pop.SetActive(false);
        menu = Set(root.AddComponent<MenuManager>(), ("folderName", "Senderos"), ("inputs", new[] { id, age }), ("drop", gender), ("pop", pop));
        return new[] { root };
    }

    static GameObject[] LoadingScene()
    {
        GameObject root = new GameObject("Loading");
        root.AddComponent<Camera>();
        // Kept in Lab.progress so that the bar's fillAmount can still be read after the loading
        // scene is gone.
        progress = new GameObject("Bar", root).AddComponent<Image>();
        Set(root.AddComponent<Loading>(), ("txt", new GameObject("Text", root).AddComponent<TMP_Text>()), ("progressBar", progress));
        return new[] { root };
    }

    static GameObject[] TestScene()
    {
        GameObject root = new GameObject("Senderos");
        Camera camera = root.AddComponent<Camera>();
        // It has no parent and is not returned, so it is no root: frames send it no messages and
        // Triggers skips its collider; only the drawer's line field reaches it.
        GameObject line = new GameObject("Line");
        line.AddComponent<LineRenderer>();
        line.AddComponent<CircleCollider2D>().radius = .05f;
        line.AddComponent<Linea>();
        drawer = Set(root.AddComponent<LineDrawer>(), ("line", line));
        endPanel = new GameObject("End", root);
        endPanel.SetActive(false);
        string[] labels = { "1", "A", "2", "B", "3" };
        Index[] indexes = new Index[labels.Length];
        for (int i = 0; i < labels.Length; i++)
        {
            GameObject circle = new GameObject(labels[i], root);
            // Screen pixels become world units: circle 1 at (100, 100) lands at ((100 - 400) / 60,
            // (100 - 300) / 60), about (-5, -3.33).
            circle.transform.position = camera.ScreenToWorldPoint(Circles[i]);
            circle.AddComponent<CircleCollider2D>();
            indexes[i] = Set(circle.AddComponent<Index>(), ("character", labels[i]));
            // indx numbers the circles 1 to 5 in the order of labels.
            indexes[i].indx = i + 1;
        }
        Set(root.AddComponent<GameManager>(), ("drawer", drawer), ("endGamePanel", endPanel), ("indexes", indexes), ("testName", "Senderos B"));
        return new[] { root };
    }

    // Sets serialized fields, private ones too, as Unity's scene loading does.
    static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            // typeof(T) is the static type, so each name must be a field declared on it; an
            // unknown name makes GetField return null and this line throw.
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
        return target;
    }
}
