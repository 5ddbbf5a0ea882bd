/*
 * Plays a whole local game using only command lines given to Demarrage.Executer, the way a player
 * clicks. It then checks the final ranking, how unknown commands are reported and the scene
 * commands. Valider answers whichever station panel a move opened.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DemarrageTests
{
    [Fact]
    public void LeDemarrageMeneUnePartieLocaleJusquAuClassement()
    {
        // One human and two AIs; the loop stops after 100 turns, so a game that never ends fails
        // instead of hanging.
        Partie.Nouvelle(1, 2);
        Partie.Cliquer("GameManager StartGame");
        Partie.Cliquer("UIManager ChoisirVoyageur " + Partie.Propose());
        PlayerClass humain = Partie.Joueur(1);

        for (int tour = 0; tour < 100 && !GameManager.gm.isGameOver; tour++)
        {
            Assert.Same(humain, Partie.Courant());
            int depart = humain.idStationOccupied;
            // Stations are tried in id order; once one ahead of the start accepts the move,
            // idStationOccupied no longer equals depart and no further station is clicked.
            foreach (GameObject station in PlateauManager.pm.stations.OrderBy(s => s.GetComponent<StationClass>().id))
            {
                if (station.GetComponent<StationClass>().id > depart && humain.idStationOccupied == depart)
                {
                    Partie.Cliquer("PlayerManager ChoisirStation " + station.name);
                }
            }
            Assert.True(humain.idStationOccupied > depart);
            // In each pair the second click is a fallback that runs only if the first left the
            // panel open, e.g. meal -1 after meal 0.
            Valider("Echoppe_Panel", "UIManager SelectionnerSouvenir 0", "UIManager ValiderEchoppe");
            Valider("Relais_Panel", "UIManager ValiderRepas 0", "UIManager ValiderRepas -1");
            Valider("Temple_Panel", "UIManager ValiderTemple 1", "UIManager ValiderTemple 0");
            Valider("Rencontre_Panel", "UIManager ValiderRencontre 0", "UIManager ValiderRencontre 0");
            Partie.Cliquer("UIManager FinDuTour");
        }

        Assert.True(GameManager.gm.isGameOver);
        Assert.Contains("[Classement_Panel] 1. ", Demarrage.Etat());
        Assert.Empty(Boucle.erreurs);

        StringWriter sortie = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(sortie);
        // An unknown object and an unknown method are both expected to be reported on the console,
        // with "introuvable" and "Erreur", not thrown.
        Partie.Cliquer("Personne Bouge");
        Partie.Cliquer("GameManager Bouge");
        Console.SetOut(console);
        Assert.Contains("introuvable", sortie.ToString());
        Assert.Contains("Erreur", sortie.ToString());

        Partie.Cliquer("GameManager AccelerateGame 2");
        Assert.Equal(2f, Time.timeScale);
        // After LaunchGame the mainLocal scene is active and no player is registered yet.
        Partie.Cliquer("GameManager LaunchGame");
        Assert.Equal("mainLocal", Demarrage.sceneActive);
        Assert.Empty(PlayerManager.pmscript.players);
        Partie.Cliquer("GameManager CloseGame");
        Assert.Equal("Scène menu chargée.\n", Demarrage.Etat());
    }

    /// <summary>
    /// Clicks run in order, each only while the panel is still active, so a later click acts only
    /// when the earlier ones left the panel open.
    /// </summary>
    static void Valider(string panneau, params string[] clics)
    {
        foreach (string clic in clics)
        {
            if (Partie.Panneau(panneau).activeSelf)
            {
                Partie.Cliquer(clic);
            }
        }
    }
}
