/*
 * Writes each participant's CSV record under the user's Documents folder. BuildFile runs once
 * after registration: it builds the participant folder path, stores it in PlayerData.path and in
 * the static dataFile, and overwrites the file with a header block. AddData runs at the end of
 * each test. It appends one block to that same dataFile, with one row per recorded touch and the
 * totals. It then empties PlayerData, so BuildFile must run before any AddData, and the id must be
 * registered again before the next participant.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class CSVBuilder : MonoBehaviour
{
    /// <summary>
    /// Set only by BuildFile; AddData appends to whatever path this holds, so the two must run in
    /// that order within a session.
    /// </summary>
    private static string dataFile = "";

    public static IEnumerator BuildFile(string folderName)
    {
        try
        {
            // Backslashes become forward slashes so the path uses one separator throughout.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace(@"\", "/");
            // The participant folder itself is created by MenuManager before this coroutine
            // starts; StreamWriter does not create directories.
            path += "/Experimentos Demo Lab/" + folderName + "/" + PlayerData.id + "/";
            PlayerData.path = path;
            dataFile = path + PlayerData.id + "Senderos.csv";

            // Passing false overwrites any existing file for this id rather than appending to it.
            StreamWriter writer = new StreamWriter(dataFile, false);
            writer.WriteLine("Instituto de Ejemplo");
            writer.WriteLine("Laboratorios de Psicologia");
            writer.WriteLine("Proyecto: " + folderName);
            writer.WriteLine();
            writer.WriteLine("DATOS DEL PARTICIPANTE:");
            writer.WriteLine("ID: " + PlayerData.id);
            writer.WriteLine("Edad: " + PlayerData.age);
            writer.WriteLine("Genero: " + PlayerData.gender);
            writer.WriteLine();
            writer.WriteLine("----------**********----------");
            writer.Close();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        yield return null;
    }

    public static IEnumerator AddData(string title)
    {
        int hitCount = 0;
        int intrusionCount = 0;
        int errorCount = 0;

        // Example: 5 hits, 5 intrusion and 5 errors entries with 3 times gives rows = 5, and the
        // loop below pads times with two "-" entries.
        int rows = Mathf.Max(PlayerData.hits.Count, Mathf.Max(PlayerData.intrusion.Count, PlayerData.errors.Count));
        while (PlayerData.times.Count < rows)
        {
            PlayerData.times.Add("-");
        }

        // "-" marks a column that does not apply to that row, so only real entries are counted;
        // hits ["Inicio","1AB","-"] gives hitCount 2.
        foreach (string hit in PlayerData.hits)
        {
            if (!hit.Equals("-"))
            {
                hitCount++;
            }
        }
        foreach (string intrusion in PlayerData.intrusion)
        {
            if (!intrusion.Equals("-"))
            {
                intrusionCount++;
            }
        }
        foreach (string error in PlayerData.errors)
        {
            if (!error.Equals("-"))
            {
                errorCount++;
            }
        }

        StreamWriter writer = new StreamWriter(new FileStream(dataFile, FileMode.Append, FileAccess.Write));
        writer.WriteLine();
        writer.WriteLine("DATOS DE: " + title);
        writer.WriteLine("SECUENCIA ESPERADA: " + PlayerData.sequence);
        // Columns are separated by ";;", matching the row writes below.
        writer.WriteLine("ACIERTOS;;ERRORES;;INTRUSIONES;;TIEMPOS");
        writer.WriteLine();

        for (int row = 0; row < rows; row++)
        {
            writer.Write(PlayerData.hits[row]);
            writer.Write(";;");
            writer.Write(PlayerData.errors[row]);
            writer.Write(";;");
            writer.Write(PlayerData.intrusion[row]);
            writer.Write(";;");
            writer.Write(PlayerData.times[row]);
            writer.WriteLine();
        }

        writer.WriteLine();
        writer.WriteLine("Total de Aciertos: " + hitCount.ToString());
        writer.WriteLine("Total de Intrusiones: " + intrusionCount.ToString());
        writer.WriteLine("Total de Errores: " + errorCount.ToString());
        writer.WriteLine();
        writer.WriteLine("Tiempo total de la prueba: " + PlayerData.time);
        writer.WriteLine("----------**********----------");
        writer.WriteLine();
        writer.Close();

        // The file is fully written before this yield, so the lists are cleared only on the next
        // frame; GameManager sets PlayerData.time before starting this coroutine, so the total
        // time is already in the file.
        yield return null;

        PlayerData.hits.Clear();
        PlayerData.intrusion.Clear();
        PlayerData.errors.Clear();
        PlayerData.times.Clear();
        PlayerData.sequence = "";
        PlayerData.id = "";
        PlayerData.date = "";
        PlayerData.gender = "";
        PlayerData.age = "";
        PlayerData.startDate = "";
        PlayerData.time = "";
    }
}
