/*
 * Exercises card scoring through the game's own managers. Each test builds a local game with
 * Partie and may call Partie.EnTete to move a chosen card to the top of a deck, so the next draw
 * is known. It then triggers a station or adds cards directly and checks the points and counters.
 * All tests share the static GameManager.gm and PlayerManager.pmscript, so each one starts by
 * rebuilding the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CartesTests
{
    [Fact]
    public void UneSourceChaudeDeTroisPointsMontreLesSinges()
    {
        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        Partie.Voyageur(p, "Kinko");
        // Moving the three-point hot spring to index 0 makes it the card the station draws next.
        Partie.EnTete(GameManager.gm.sourceschaudes, c => c.valeurVictoire == 3);
        StationClass source = Partie.Station("J1_Sourcechaude");

        PlayerManager.pmscript.ChoisirStation(source.gameObject);

        // Expects the monkey animation flag on the hot-spring building once the station is chosen.
        Assert.True(source.transform.Find("Batiment/bat_sourceChaude").GetComponent<Animator>().GetBool("isSinge"));
        Assert.Equal(3, p.pointDeVictoire);
        Assert.Equal(1, p.howmanySourcesChaudes);
    }

    [Fact]
    public void LeSamouraiDonneTroisPointsEtLeGuideFaitAvancerUnPanorama()
    {
        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        Partie.Voyageur(p, "Kinko");
        Partie.EnTete(GameManager.gm.rencontres, c => c.rencontreNom == CardClass.Rencontres.Samurai);

        // Goes through clicks rather than direct calls, so the encounter panel opens and closes as
        // in play.
        Partie.Cliquer("PlayerManager ChoisirStation J1_Rencontre");
        Assert.True(Partie.Panneau("Rencontre_Panel").activeSelf);
        Partie.Cliquer("UIManager ValiderRencontre 0");
        Assert.Equal(3, p.pointDeVictoire);
        Assert.False(Partie.Panneau("Rencontre_Panel").activeSelf);

        CardClass guide = GameManager.gm.rencontres.Find(c => c.rencontreNom == CardClass.Rencontres.Annaibito);
        // Applies the guide's effect directly; the expected totals have it raise the rice-field
        // panorama one level, worth 1 point (3 + 1 = 4), and count as the second encounter.
        guide.EffetRencontre(p, guide.rencontreNom);
        Assert.Equal(1, p.niveauPanoramaRiziere);
        Assert.Equal(4, p.pointDeVictoire);
        Assert.Equal(2, p.howmanyRencontres);
    }

    [Fact]
    public void LePremierAFinirUnPanoramaGagneSonAccomplissement()
    {
        Partie.Demarrer(2, 0);
        PlayerClass premier = Partie.Joueur(1), second = Partie.Joueur(2);
        Partie.Voyageur(premier, "Kinko");
        Partie.Voyageur(second, "Hiroshige");

        // Four alternating draws each: levels 1, 2 and 3 give 1 + 2 + 3, and the fourth draw adds
        // no level. The first to complete the panorama also gains its 3-point achievement, while
        // the second gets none and its collection stays empty.
        for (int visite = 0; visite < 4; visite++)
        {
            GameManager.gm.PiocherUnPanorama(premier, "Panorama Riziere");
            GameManager.gm.PiocherUnPanorama(second, "Panorama Riziere");
        }

        Assert.Equal(3, premier.niveauPanoramaRiziere);
        Assert.Equal(1 + 2 + 3 + 3, premier.pointDeVictoire);
        Assert.Contains(premier.collection, c => c.categorie == CardClass.Categories.Accomplissements && c.nom == "Panorama Riziere");
        Assert.Equal(1 + 2 + 3, second.pointDeVictoire);
        Assert.Empty(second.collection);
    }

    [Fact]
    public void LesSouvenirsComptentParSeriesEtUnRepasSixPoints()
    {
        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        // One souvenir of each family; the expected 1 + 3 + 5 + 7 = 16 scores a series of distinct
        // families, each new family adding the next odd number.
        foreach (CardClass.Familles famille in Enum.GetValues(typeof(CardClass.Familles)))
        {
            PlayerManager.pmscript.AddCardToCollection(p, GameManager.gm.souvenirs.Find(c => c.echoppeFamille == famille));
        }
        Assert.Equal(1 + 3 + 5 + 7, p.pointDeVictoireCollection);

        // A second culture souvenir starts a new series worth 1, giving 17.
        PlayerManager.pmscript.AddCardToCollection(p, GameManager.gm.souvenirs.FindLast(c => c.echoppeFamille == CardClass.Familles.culture));
        Assert.Equal(16 + 1, p.pointDeVictoireCollection);

        // A meal is expected to add 6 points and to record its cost in howmanyCoinRepas.
        PlayerManager.pmscript.AddCardToCollection(p, GameManager.gm.repas[0]);
        Assert.Equal(17 + 6, p.pointDeVictoireCollection);
        Assert.Equal(GameManager.gm.repas[0].cout, p.howmanyCoinRepas);
    }

    [Fact]
    public void LeMelangeGardeToutesLesCartesEtUnePiocheVideRendNull()
    {
        Partie.Nouvelle(1, 0);
        GameManager gm = GameManager.gm;
        // Sorting by hash code gives both snapshots the same order whatever the deck order, so the
        // equality shows shuffling neither lost nor duplicated a card across the four decks.
        var avant = gm.repas.Concat(gm.rencontres).Concat(gm.sourceschaudes).Concat(gm.souvenirs).OrderBy(c => c.GetHashCode()).ToList();

        gm.ShuffleAllCards();

        var apres = gm.repas.Concat(gm.rencontres).Concat(gm.sourceschaudes).Concat(gm.souvenirs).OrderBy(c => c.GetHashCode()).ToList();
        Assert.Equal(avant, apres);

        // Console output is captured to check the empty-deck message, and the previous writer is
        // restored before asserting, so a failing assertion cannot leave Console redirected.
        StringWriter sortie = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(sortie);
        // Drawing from an empty list is expected to return null and print a message rather than
        // throw.
        CardClass carte = gm.PiocherUneCarteAuDessus(new System.Collections.Generic.List<CardClass>());
        Console.SetOut(console);
        Assert.Null(carte);
        Assert.Contains("Il n'y a plus de carte dans le paquet.", sortie.ToString());
    }
}
