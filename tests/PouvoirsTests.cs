/*
 * Tests traveller powers at relais and shops, both from UI clicks and from the AI. The last test
 * checks how Sasayakko's purchases depend on her coins. Each scenario restarts a one- or
 * two-player game through Partie, gives a traveller and a coin count, then drives the station flow
 * with Cliquer strings in the order the UI expects. Station choice comes first, then the meal or
 * souvenir selection, then the power or validation.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PouvoirsTests
{
    /// <summary>
    /// Starts a one-player game and gives the player the traveller and coins. It moves them to
    /// J1_PanoramaMer, calls EnTete on the meals with a cost-2 predicate, then chooses Relais1,
    /// leaving the meal and power prompts open.
    /// </summary>
    static PlayerClass AuRelais(string voyageur, int pieces)
    {
        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        Partie.Voyageur(p, voyageur);
        p.piece = pieces;
        Partie.Placer(p, "J1_PanoramaMer");
        Partie.EnTete(GameManager.gm.repas, c => c.cout == 2);
        Partie.Cliquer("PlayerManager ChoisirStation Relais1");
        return p;
    }

    [Fact]
    public void LesPouvoirsDuRelaisEtDeLEchoppeDonnentLeurAvantage()
    {
        PlayerClass p = AuRelais("Hiroshige", 0);
        // With -1 passed to ValiderRepas, the power choice that follows gives Hiroshige one level
        // of mountain panorama, 1 point and the panorama panel.
        Partie.Cliquer("UIManager ValiderRepas -1");
        Partie.Cliquer("UIManager ValiderPouvoir 1");
        Assert.Equal(1, p.niveauPanoramaMontagne);
        Assert.Equal(1, p.pointDeVictoire);
        Assert.True(Partie.Panneau("Panorama_Panel").activeSelf);

        p = AuRelais("Kinko", 1);
        // Kinko takes meal 0 with only 1 coin and ends with 0 coins and 6 points.
        Partie.Cliquer("UIManager ValiderRepas 0");
        Assert.Equal(0, p.piece);
        Assert.Equal(6, p.pointDeVictoire);

        p = AuRelais("Satsuki", 0);
        // Satsuki's power 0 moves the first meal card into her collection and out of the meal row
        // while her coins stay at 0.
        CardClass offert = GameManager.gm.repas[0];
        Partie.Cliquer("UIManager ValiderRepas -1");
        Partie.Cliquer("UIManager ValiderPouvoir 0");
        Assert.Equal(new[] { offert }, p.collection);
        Assert.DoesNotContain(offert, GameManager.gm.repas);
        Assert.Equal(0, p.piece);

        Partie.Demarrer(1, 0);
        p = Partie.Joueur(1);
        Partie.Voyageur(p, "ZenEmon");
        p.piece = 3;
        Partie.Cliquer("PlayerManager ChoisirStation J1_Echoppe");
        // Zen-Emon with 3 coins takes the priciest card plus one costing at most 2. The coin check
        // shows the priciest card is charged 1: with an other card of cost 2, 3 - 1 - 2 = 0 coins
        // remain.
        CardClass chere = GameManager.gm.selectedCards.OrderByDescending(c => c.cout).First();
        CardClass autre = GameManager.gm.selectedCards.First(c => c != chere && c.cout <= 2);
        Partie.Cliquer("UIManager SelectionnerSouvenir " + GameManager.gm.selectedCards.IndexOf(chere));
        Partie.Cliquer("UIManager SelectionnerSouvenir " + GameManager.gm.selectedCards.IndexOf(autre));
        Partie.Cliquer("UIManager ValiderEchoppe");
        // Both sides are sorted by id, so the order in the collection is not tested.
        Assert.Equal(new[] { chere, autre }.OrderBy(c => c.id), p.collection.OrderBy(c => c.id));
        Assert.Equal(3 - 1 - autre.cout, p.piece);
    }

    [Fact]
    public void LIAUtiliseLesPouvoirsDuRelais()
    {
        Partie.Demarrer(2, 0);
        PlayerClass hiroshige = Partie.Joueur(1), satsuki = Partie.Joueur(2);
        Partie.Voyageur(hiroshige, "Hiroshige");
        Partie.Voyageur(satsuki, "Satsuki");
        foreach (PlayerClass ia in new[] { hiroshige, satsuki })
        {
            ia.isIA = true;
            ia.piece = 0;
            Partie.Placer(ia, "Relais1");
            // Setting isIA and placing at Relais1 alone do not trigger the station; the arrival
            // effect is invoked directly here.
            ia.GetComponent<IAScript>().LancerEffetStationUneFoisArriver();
        }
        Assert.Equal(1, hiroshige.niveauPanoramaMer);
        // The AI Satsuki ends with exactly one Relais-category card and 6 points, matching the
        // manual Satsuki flow.
        Assert.Single(satsuki.collection, c => c.categorie == CardClass.Categories.Relais);
        Assert.Equal(6, satsuki.pointDeVictoire);
    }

    [Fact]
    public void SasayakkoNAUnSouvenirOffertQuAvecUnAutreQuElleAchete()
    {
        // Three coin counts are tested with the same two selections. With 0 coins nothing is kept,
        // with 2 only Konpeito, and with 3 both Konpeito and Yokan. Every case ends with 0 coins.
        foreach (int pieces in new[] { 0, 2, 3 })
        {
            Partie.Demarrer(1, 0);
            PlayerClass p = Partie.Joueur(1);
            Partie.Voyageur(p, "Sasayakko");
            p.piece = pieces;
            foreach (string nom in new[] { "The", "Konpeito", "Yokan" })
            {
                Partie.EnTete(GameManager.gm.souvenirs, c => c.nom == nom);
            }
            Partie.Cliquer("PlayerManager ChoisirStation J1_Echoppe");
            Partie.Cliquer("UIManager SelectionnerSouvenir 0");
            Partie.Cliquer("UIManager SelectionnerSouvenir 1");
            Partie.Cliquer("UIManager ValiderEchoppe");
            Assert.Equal(pieces == 0 ? "" : pieces == 2 ? "Konpeito" : "Konpeito Yokan", string.Join(" ", p.collection.Select(c => c.nom)));
            Assert.Equal(0, p.piece);
        }
    }
}
