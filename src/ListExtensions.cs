/*
 * Adds an in-place random shuffle to any List, used here for player orders and colours.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>Fisher-Yates, drawing from UnityEngine.Random.</summary>
    public static void Shuffle<T>(this List<T> liste)
    {
        for (int i = liste.Count - 1; i > 0; i--)
        {
            // Integer Random.Range excludes its max, so j is in 0..i.
            int j = Random.Range(0, i + 1);
            T tmp = liste[i];
            liste[i] = liste[j];
            liste[j] = tmp;
        }
    }
}
