using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the jobs through the example's scenes, with Documents in a folder of its own.
public class SenderosTests : IDisposable
{
    /// <summary>
    /// A new folder for each test instance; Dispose deletes it along with everything the menu wrote
    /// there.
    /// </summary>
    readonly string documents = Directory.CreateTempSubdirectory().FullName;

    public SenderosTests()
    {
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", documents);
        // These lists are static and outlive a test, so leftover rows would shift the rows
        // asserted below.
        new[] { PlayerData.hits, PlayerData.errors, PlayerData.intrusion, PlayerData.times }.ToList().ForEach(rows => rows.Clear());
    }

    public void Dispose() => Directory.Delete(documents, true);

    string Folder => documents + "/Experimentos Demo Lab/Senderos/";

    /// <summary>
    /// Gives null while the panel is hidden, so Assert.Null checks that no warning was shown.
    /// </summary>
    static string Warning => Lab.pop.activeSelf ? Lab.pop.GetComponentInChildren<TMP_Text>().text : null;

    /// <summary>
    /// Reads LineDrawer's private lineaActual; while it holds no object, Line() gives null.
    /// </summary>
    static LineRenderer Line() => ((GameObject)typeof(LineDrawer).GetField("lineaActual", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Lab.drawer))?.GetComponent<LineRenderer>();

    void Participant(string id)
    {
        Lab.Start();
        Lab.Register(id, "30", 2);
        Lab.Open("Senderos");
    }

    [Fact]
    public void MenuStartCreatesTheProjectFolderOrShowsWhyNot()
    {
        Lab.Start();
        Assert.True(Directory.Exists(Folder));
        Assert.Null(Warning);

        // A plain file where the Documents folder should be leaves the project folder impossible
        // to create, and the warning is expected to name the path that failed.
        File.WriteAllText(documents + "/file", "");
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", documents + "/file");
        Lab.Start();
        Assert.Contains("/file/Experimentos Demo Lab/Senderos", Warning);
    }

    [Fact]
    public void RegisterWritesTheCsvHeaderAndClearsTheInputs()
    {
        Lab.Start();
        Lab.Register("101", "25", 1);
        Assert.Null(Warning);
        Assert.Equal(new[] { "", "" }, new[] { Lab.id.text, Lab.age.text });
        string csv = File.ReadAllText(Folder + "101/101Senderos.csv");
        Assert.StartsWith("Instituto de Ejemplo", csv);
        Assert.Contains("Proyecto: Senderos\n\nDATOS DEL PARTICIPANTE:\nID: 101\nEdad: 25\nGenero: Femenino\n", csv);
    }

    [Fact]
    public void RegisterWarnsOfMissingDataAndOfAnExistingParticipant()
    {
        Lab.Start();
        // Option 0 is the placeholder, so an ID and an age alone still count as missing data, and
        // no participant folder is made.
        Lab.Register("102", "25", 0);
        Assert.Equal("Debe ingresar todos los datos", Warning);
        Assert.False(Directory.Exists(Folder + "102"));

        // An existing folder marks the participant as already registered: the warning shows and
        // nothing is written into the folder.
        Directory.CreateDirectory(Folder + "103");
        Lab.Start();
        Lab.Register("103", "25", 1);
        Assert.Equal("El jugador ya existe", Warning);
        Assert.Empty(Directory.EnumerateFiles(Folder + "103"));
    }

    [Fact]
    public void LoadSceneGoesThroughTheLoadingScreen()
    {
        Lab.Start();
        Lab.menu.LoadScene("Senderos");
        // Right after LoadScene the menu is destroyed and the loading scene is built in its place.
        Assert.True(Lab.menu == null && Lab.progress != null);
        Lab.Until(() => GameManager.instance != null);
        // The loading scene is destroyed once the test scene loads, so progress compares equal to
        // null, yet the reference still reads the last fillAmount the bar got.
        Assert.True(Lab.progress == null);
        Assert.InRange(Lab.progress.fillAmount, .5f, 1);
    }

    [Fact]
    public void CloseAppEndsTheFrameLoop()
    {
        Lab.Start();
        Lab.menu.CloseApp();
        // Host.quit is static, so it is reset here to keep later tests' Until loops from stopping
        // at once.
        Assert.True(Host.quit);
        Host.quit = false;
    }

    [Fact]
    public void DrawingAddsAPointWhereThePenMovedFiveHundredthsAndNoneWhenTheDrawerIsOff()
    {
        Participant("104");
        // Screen x maps to world x as (x - 400) / 60, so the points give 0, 2/60, 4/60 and 1. The
        // second lies only 2/60 from the last kept point, under 0.05, and is dropped; 4/60 and 1
        // are kept.
        Lab.Draw(new Vector3[] { new(400, 300, 0), new(402, 300, 0), new(404, 300, 0), new(460, 300, 0) });
        LineRenderer line = Line();
        Assert.Equal(new[] { 0, 4 / 60f, 1 }, Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i).x));

        Lab.drawer.SetDrawer(false);
        Lab.Draw(new Vector3[] { new(400, 400, 0), new(500, 400, 0) });
        // With the drawer off, the new strokes add nothing to the same line.
        Assert.Equal(3, line.positionCount);
    }

    [Fact]
    public void LineaScoresStartHitErrorAndIntrusionWithTheirTimes()
    {
        Participant("105");
        // The pen crosses circles 1, A, B and A, one per frame, and each visit adds a row to every
        // list: the start, a hit for A, an error for B where 2 was expected, and an intrusion for
        // going back to A.
        Lab.Draw(new[] { 0, 1, 3, 1 }.Select(i => Lab.Circles[i]));
        Assert.Equal(new[] { "Inicio", "1AA", "-", "-" }, PlayerData.hits);
        Assert.Equal(new[] { "-", "-", "2E:B", "-" }, PlayerData.errors);
        Assert.Equal(new[] { "-", "-", "-", "I:A" }, PlayerData.intrusion);
        Assert.All(PlayerData.times, time => Assert.Matches(@"^\d\d:\d\d\.\d\d$", time));
        Assert.Equal(4, PlayerData.times.Count);
    }

    [Fact]
    public void EndConditionWritesTheSectionAndScreenshotAndShowsTheEndPanel()
    {
        Participant("106");
        // Circles 1, A, 2 and back to 1 give three hits, one intrusion and no error.
        Lab.Draw(Lab.Circles.Take(3).Append(Lab.Circles[0]));
        GameManager.instance.EndCondition();
        Lab.Until(() => Lab.endPanel.activeSelf);

        string csv = File.ReadAllText(Folder + "106/106Senderos.csv");
        Assert.Contains("DATOS DE: Senderos B\nSECUENCIA ESPERADA: 1-A-2-B-3-\nACIERTOS;;ERRORES;;INTRUSIONES;;TIEMPOS\n\nInicio;;-;;-;;", csv);
        Assert.Contains("\n2A2;;-;;-;;", csv);
        Assert.Contains("\n-;;-;;I:1;;", csv);
        Assert.Contains("Total de Aciertos: 3\nTotal de Intrusiones: 1\nTotal de Errores: 0\n\nTiempo total de la prueba: 00:0", csv);
        byte[] png = File.ReadAllBytes(Folder + "106/Senderos B.png");
        // Checks the first four bytes of the PNG signature; the stub's image is blank.
        Assert.Equal("\x89PNG", string.Concat(png.Take(4).Select(b => (char)b)));
        // Ending the test clears the row lists and the participant's ID.
        Assert.Empty(PlayerData.hits);
        Assert.Equal("", PlayerData.id);

        int points = Line().positionCount;
        // Once the test has ended, drawing adds no points to the line.
        Lab.Draw(new Vector3[] { new(400, 400, 0), new(500, 400, 0) });
        Assert.Equal(points, Line().positionCount);
    }
}
