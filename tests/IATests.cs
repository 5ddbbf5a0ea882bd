/*
 * Tests the AI in two ways. In one test three AIs play a full game started by StartGame. In the
 * other, a single AI is moved with Partie.Placer and driven by direct IAScript calls, to check its
 * choice of station and what it buys with its coins.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class IATests
{
    [Fact]
    public void TroisIAJouentUnePartieEntiereJusquAuClassement()
    {
        // With no humans, StartGame alone is expected to run the game to its end, so the checks
        // follow straight after.
        Partie.Nouvelle(0, 3);
        Partie.Cliquer("GameManager StartGame");
        var joueurs = PlayerManager.pmscript.players.Select(p => p.GetComponent<PlayerClass>()).ToList();

        Assert.True(GameManager.gm.isGameOver);
        Assert.All(joueurs, p => Assert.Same(PlayerManager.pmscript.endRelais, p.stationActuelle));
        Assert.All(joueurs, p => Assert.True(p.piece >= 0));
        Assert.All(joueurs, p => Assert.Contains(p.collection, c => c.categorie == CardClass.Categories.Relais));
        // At least one player must have earned the 10-point temple bonus.
        Assert.Contains(joueurs, p => p.pointsTempleAtEOG == 10);
        Assert.True(Partie.Panneau("Classement_Panel").activeSelf);
        // Exactly one achievement and one score, under the account name written by
        // Partie.Nouvelle, are expected to be sent.
        Assert.Equal(new[] { "Traveler" }, GooglePlayFonctionnalitesScript.gpf.succesDebloques);
        Assert.Equal(new[] { new KeyValuePair<string, int>("Testeur", Partie.Joueur(1).pointDeVictoire) }, DatabaseServerAPI.api.scoresEnvoyes);
        Assert.Empty(Boucle.erreurs);
    }

    [Fact]
    public void LIAVaALaStationLibreLaPlusProcheEtFaitSesChoixDansSaBourse()
    {
        Partie.Demarrer(2, 0);
        PlayerClass humain = Partie.Joueur(1), ia = Partie.Joueur(2);
        IAScript cerveau = ia.GetComponent<IAScript>();
        ia.isIA = true;
        Partie.Voyageur(humain, "Kinko");
        Partie.Voyageur(ia, "Mitsukuni");

        Partie.Placer(humain, "J1_Echoppe");
        Partie.Placer(ia, "Relais0");
        // With the human on J1_Echoppe, the AI leaving Relais0 is expected to stop at station id
        // 2, the nearest free one.
        cerveau.LancerTourIA();
        Assert.Equal(2, ia.idStationOccupied);

        // With 9 coins the AI offers 3 at the temple, keeping 6.
        ia.piece = 9;
        cerveau.LancerEffetStationUneFoisArriver();
        Assert.Equal(3, ia.offrandeTemple);
        Assert.Equal(6, ia.piece);

        ia.piece = 3;
        List<CardClass> souvenirs = GameManager.gm.souvenirs;
        // With 3 coins facing two 2-cost souvenirs and one 1-cost, the AI is expected to take the
        // first 2-cost and the 1-cost (3 coins) and skip the second 2-cost.
        List<CardClass> offre = new List<CardClass> { souvenirs.Find(c => c.cout == 2), souvenirs.FindLast(c => c.cout == 2), souvenirs.Find(c => c.cout == 1) };
        Assert.Equal(new[] { offre[0], offre[2] }, cerveau.ChoisirLesObjetsEchoppe(offre));

        List<CardClass> repas = GameManager.gm.repas;
        CardClass mange = repas.Find(c => c.cout == 1);
        // The AI already owns a meal named like mange. The three EnTete calls leave the deck as
        // 3-cost, mange, 2-cost, so with 2 coins only repas[2] is both affordable and new, and
        // buying it leaves 0.
        ia.collection.Add(repas.FindLast(c => c.nom == mange.nom));
        Partie.EnTete(repas, c => c.cout == 2);
        Partie.EnTete(repas, c => c == mange);
        Partie.EnTete(repas, c => c.cout == 3);
        CardClass abordable = repas[2];
        ia.piece = 2;
        Partie.Placer(ia, "Relais1");
        cerveau.LancerEffetStationUneFoisArriver();
        Assert.Contains(abordable, ia.collection);
        Assert.Equal(0, ia.piece);

        // Farm coins go straight to the AI without creating coin objects under CoinGenerator,
        // while a human at the same farm is expected to create three.
        Transform pieces = GameObject.Find("CoinGenerator").transform;
        Partie.Placer(ia, "J2_Ferme");
        cerveau.LancerEffetStationUneFoisArriver();
        Assert.Equal(3, ia.piece);
        Assert.Equal(0, pieces.childCount);
        Partie.Placer(humain, "J2_Ferme");
        Partie.Station("J2_Ferme").ExecuterActionStation(humain.gameObject);
        Assert.Equal(3, pieces.childCount);
    }
}
