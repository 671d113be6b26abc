/*
 * Holds the current participant's details and the test results as static fields that outlive scene
 * loads. MenuManager fills the details, Linea appends one row per touch to the four lists
 * together, and CSVBuilder.AddData writes them out and then empties them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public static class PlayerData
{
    [Header("Datos del participante")]
    public static string id;
    public static string date;
    public static string gender;
    public static string age;
    public static string startDate;
    public static string time;
    public static string path;

    [Header("Analíticas de la prueba")]
    public static string sequence;
    public static List<string> hits = new List<string>();
    public static List<string> intrusion = new List<string>();
    public static List<string> errors = new List<string>();
    public static List<string> times = new List<string>();
}
