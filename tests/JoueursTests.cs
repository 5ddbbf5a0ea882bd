/*
 * Checks how players are seated and ordered: ids, play order, colours and AI flags after
 * StartGame, the neutral traveller added for two players, the rule that the hindmost traveller
 * plays and only moves forward, and the temple and final-ranking bonuses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JoueursTests
{
    [Fact]
    public void DeuxHumainsEtUneIAPartentDuRelaisAvecLeursPieces()
    {
        // Humans take the first ids and the AI the last; the AI has its traveller's coins at once,
        // humans only once they choose.
        Partie.Nouvelle(2, 1);
        Partie.Cliquer("GameManager StartGame");
        var joueurs = PlayerManager.pmscript.players.Select(p => p.GetComponent<PlayerClass>()).ToList();

        Assert.Equal(new[] { 1, 2, 3 }, joueurs.Select(p => p.id));
        Assert.Equal(new[] { 1, 2, 3 }, joueurs.Select(p => p.ordre).OrderBy(o => o));
        Assert.Equal(3, joueurs.Select(p => p.couleur).Distinct().Count());
        Assert.Equal(new[] { false, false, true }, joueurs.Select(p => p.isIA));
        Assert.Equal(joueurs[2].personnage.pieces, joueurs[2].piece);
        Assert.All(joueurs, p => Assert.Contains(p.gameObject, Partie.Station("Relais0").occupants));
        Assert.DoesNotContain(joueurs, p => p.isNeutre);

        Partie.Cliquer("UIManager ChoisirVoyageur " + Partie.Propose());
        Partie.Cliquer("UIManager ChoisirVoyageur " + Partie.Propose());
        Assert.All(joueurs.Take(2), p => Assert.Equal(p.personnage.pieces, p.piece));
        // Three distinct travellers: a human taking the offered one never gets the AI's.
        Assert.Equal(3, joueurs.Select(p => p.personnage).Distinct().Count());
    }

    [Fact]
    public void DeuxJoueursVoyagentAvecLeVoyageurNeutre()
    {
        // One human and one AI are expected to bring a neutral third player with no coins, and
        // Relais1 then has 3 places.
        Partie.Demarrer(1, 1);
        PlayerClass neutre = PlayerManager.pmscript.players.Select(p => p.GetComponent<PlayerClass>()).Single(p => p.isNeutre);

        Assert.Equal(3, PlayerManager.pmscript.players.Count);
        Assert.Equal(CharacterClass.CharacterName.Neutre, neutre.personnage.nom);
        Assert.Equal(0, neutre.piece);
        Assert.Equal(3, Partie.Station("Relais1").emplacements);
    }

    [Fact]
    public void LeVoyageurLePlusEnArriereJoueEtNeVaQuEnAvant()
    {
        Partie.Demarrer(4, 0);
        PlayerClass[] parOrdre = PlayerManager.pmscript.players.Select(p => p.GetComponent<PlayerClass>()).OrderBy(p => p.ordre).ToArray();
        Assert.Same(parOrdre[0], Partie.Courant());
        Assert.True(parOrdre.All(p => p.idStationOccupied == 0));

        // Both moves are expected to be refused for the first player while everyone is still on
        // station 0.
        Assert.False(PlayerManager.pmscript.ChoisirStation(Partie.Station("Relais1").gameObject.transform.parent.Find("Relais2").gameObject));
        Assert.False(PlayerManager.pmscript.ChoisirStation(Partie.Station("J2_Ferme").gameObject));
        foreach (string station in new[] { "J1_Echoppe", "J1_Echoppe", "J1_Temple" })
        {
            Partie.Cliquer("PlayerManager ChoisirStation " + station);
            Partie.Cliquer("UIManager FinDuTour");
        }
        // After three moves the fourth player, the only one still on station 0, is hindmost and
        // plays.
        Assert.Same(parOrdre[3], Partie.Courant());
        Assert.False(PlayerManager.pmscript.ChoisirStation(Partie.Station("J1_Temple").gameObject));
        Partie.Cliquer("PlayerManager ChoisirStation J1_Rencontre");
        Partie.Cliquer("UIManager FinDuTour");

        // The turn then goes to the player on station 1, which cannot move back to Relais0 and
        // stays on 1.
        Assert.Same(parOrdre[1], Partie.Courant());
        Assert.False(PlayerManager.pmscript.ChoisirStation(Partie.Station("Relais0").gameObject));
        Assert.Equal(1, parOrdre[1].idStationOccupied);
    }

    [Fact]
    public void LeTempleEtLeClassementFinalRecompensentLaFinDePartie()
    {
        Partie.Demarrer(4, 0);
        PlayerClass[] p = Enumerable.Range(1, 4).Select(Partie.Joueur).ToArray();
        foreach (PlayerClass joueur in p)
        {
            Partie.Voyageur(joueur, "Kinko");
        }
        // Each player starts with 9 coins; an offering of 5 leaves 4 and gives 5 points, one per
        // coin.
        int[] offrandes = { 5, 5, 3, 1 };
        for (int i = 0; i < 4; i++)
        {
            p[i].piece = 9;
            PlayerManager.pmscript.AddCoinsToTemple(p[i], offrandes[i]);
        }
        Assert.Equal(4, p[0].piece);
        Assert.Equal(5, p[0].pointDeVictoire);

        PlayerManager.pmscript.ResultatTemple();
        // The tied top offerings 5 and 5 both get 10, then 4 and 2, so totals become 15, 15, 7 and
        // 3.
        Assert.Equal(new[] { 10, 10, 4, 2 }, p.Select(j => j.pointWinWithTemple));
        Assert.Equal(new[] { 15, 15, 7, 3 }, p.Select(j => j.pointDeVictoire));

        PlayerManager.pmscript.AddCardToCollection(p[3], GameManager.gm.repas.Find(c => c.cout == 3));
        PlayerManager.pmscript.AddCardToCollection(p[2], GameManager.gm.rencontres[0]);
        PlayerManager.pmscript.AddCardToCollection(p[0], GameManager.gm.rencontres[1]);
        // The expected gains are +3 for each encounter holder and 6 + 3 for the 3-cost meal,
        // giving totals 18, 15, 10 and 12 and so ranks 1, 2, 4, 3.
        PlayerManager.pmscript.ClassementFinal();

        Assert.Equal(3 + 6 + 3, p[3].pointDeVictoire);
        Assert.Equal(15 + 3, p[0].pointDeVictoire);
        Assert.Equal(7 + 3, p[2].pointDeVictoire);
        Assert.Equal(15, p[1].pointDeVictoire);
        Assert.Equal(new[] { 1, 2, 4, 3 }, p.Select(j => j.classementfinal));
        Assert.StartsWith("1. Player1", Partie.Panneau("Classement_Panel").transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(GameManager.gm.isGameOver);
    }
}
