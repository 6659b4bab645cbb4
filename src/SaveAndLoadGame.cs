/*
 * Saving game data only flushes PlayerPrefs to storage.
 */
using UnityEngine;

public class SaveAndLoadGame
{
    public static void SaveGameData()
    {
        PlayerPrefs.Save();
    }
}
