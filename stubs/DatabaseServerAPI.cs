// Stand-in for the game's score server (a plain stand-in, not the server): it keeps the account name
// from PlayerPrefs "AccountName" with the score it was given and sends nothing anywhere.
using System.Collections.Generic;
using UnityEngine;

public class DatabaseServerAPI : MonoBehaviour
{
    public static DatabaseServerAPI api;

    public readonly List<KeyValuePair<string, int>> scoresEnvoyes = new List<KeyValuePair<string, int>>();

    void Awake()
    {
        api = this;
    }

    public void GetAndSendScoreToDB(int score)
    {
        scoresEnvoyes.Add(new KeyValuePair<string, int>(PlayerPrefs.GetString("AccountName"), score));
    }
}
