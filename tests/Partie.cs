/*
 * Helpers shared by all tests. Nouvelle resets PlayerPrefs, the Photon server state and the random
 * seed, writes the settings for the new game, builds the scene and waits for its start. The others
 * look up players, stations and panels through the static managers or move cards and players
 * directly. Parallel runs are disabled because every test uses the same static managers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene built by the start, and the clicks of a player on it.</summary>
static class Partie
{
    public static void Nouvelle(int humains, int ia, bool enLigne = false, string langue = "en")
    {
        // Clearing prefs and seeding with 7 give every test the same starting settings and the
        // same shuffles.
        PlayerPrefs.DeleteAll();
        PhotonServeur.Reinitialiser();
        Random.InitState(7);
        PlayerPrefs.SetInt("nbJoueurs", humains);
        PlayerPrefs.SetInt("nbIA", ia);
        PlayerPrefs.SetInt("isOnline", enLigne ? 1 : 0);
        PlayerPrefs.SetString("Language", langue);
        PlayerPrefs.SetString("AccountName", "Testeur");
        // The settings are written before the scene is built, so it starts with them.
        Demarrage.Construire();
        if (enLigne)
        {
            // Online games connect only once the scene exists, before Attendre lets the start run.
            PhotonNetwork.ConnectUsingSettings("1");
        }
        Demarrage.Attendre();
    }

    /// <summary>A local game where each human takes the first traveller offered.</summary>
    public static void Demarrer(int humains, int ia)
    {
        Nouvelle(humains, ia);
        Cliquer("GameManager StartGame");
        for (int i = 0; i < humains; i++)
        {
            Cliquer("UIManager ChoisirVoyageur " + Propose());
        }
    }

    public static string Propose()
    {
        // The name shown on the left choice is the one passed to ChoisirVoyageur by the tests.
        return UIManager.uim.sceneChoixPersonnage.transform.Find("ChoixGauche/Name").GetComponent<Text>().text;
    }

    public static void Cliquer(string ligne)
    {
        Demarrage.Executer(ligne);
    }

    public static PlayerClass Joueur(int id)
    {
        // First throws if no player has that id.
        return PlayerManager.pmscript.players.First(p => p.GetComponent<PlayerClass>().id == id).GetComponent<PlayerClass>();
    }

    public static PlayerClass Courant()
    {
        // Throws when there is no current player.
        return UIManager.uim.currentPlayer.GetComponent<PlayerClass>();
    }

    public static StationClass Station(string nom)
    {
        return PlateauManager.pm.stations.First(s => s.name == nom).GetComponent<StationClass>();
    }

    public static GameObject Panneau(string nom)
    {
        return UIManager.uim.canvas_UI.transform.Find(nom).gameObject;
    }

    public static void Voyageur(PlayerClass p, string nom)
    {
        p.personnage = UIManager.uim.FindVoyageurWithName(nom);
    }

    /// <summary>Seats the player on that station at once, as if it had walked there, and gives it the turn.</summary>
    public static void Placer(PlayerClass p, string nom)
    {
        // The player leaves its current station's occupants first, so it is never listed on two
        // stations.
        p.stationActuelle.GetComponent<StationClass>().occupants.Remove(p.gameObject);
        StationClass s = Station(nom);
        s.occupants.Add(p.gameObject);
        p.stationActuelle = s.gameObject;
        p.idStationOccupied = s.id;
        UIManager.uim.currentPlayer = p.gameObject;
    }

    public static void EnTete(System.Collections.Generic.List<CardClass> paquet, System.Predicate<CardClass> choix)
    {
        // If nothing matches, Find returns null and null is placed at the head of the deck.
        CardClass c = paquet.Find(choix);
        paquet.Remove(c);
        paquet.Insert(0, c);
    }
}
