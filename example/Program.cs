// The start: key=value arguments into PlayerPrefs, the scene "mainLocal", then one click a line of
// standard input; after each line the frames run until nothing walks or waits, and the state is printed.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        foreach (string arg in args)
        {
            string[] cle = arg.Split('=', 2);
            if (cle.Length < 2)
            {
                continue;
            }
            if (int.TryParse(cle[1], out int n))
            {
                PlayerPrefs.SetInt(cle[0], n);
            }
            else
            {
                PlayerPrefs.SetString(cle[0], cle[1]);
            }
        }

        if (PlayerPrefs.HasKey("seed"))
        {
            UnityEngine.Random.InitState(PlayerPrefs.GetInt("seed"));
        }
        Demarrage.Construire();
        if (PlayerPrefs.GetInt("isOnline") == 1)
        {
            PhotonNetwork.ConnectUsingSettings("1");
        }
        Demarrage.Attendre();
        Console.Write(Demarrage.Etat());

        string ligne;
        while ((ligne = Console.ReadLine()) != null)
        {
            Console.WriteLine("< " + ligne);
            Demarrage.Executer(ligne);
            Console.Write(Demarrage.Etat());
        }
    }
}
