using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// On-device log console: keeps the last lines written (with their NGUI colour tags) and passes them to the engine log.
/// </summary>
public static class Console
{
    private const int MaxLines = 100;
    private static List<string> _Lines = new List<string>();

    public static void Log(string text)
    {
        if (_Lines.Count >= MaxLines)
        {
            _Lines.RemoveAt(0);
        }
        _Lines.Add(text);
        Debug.Log(text);
    }
}
