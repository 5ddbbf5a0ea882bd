/*
 * Plays single actions with the same clicks the interface sends and checks the panels, coins and
 * turn order left behind. It covers pause and quit menus, shop, relay, temple, end of turn and
 * turn timer, and cards shown but not taken. Each test rebuilds the scene first because the
 * managers are static.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InterfaceTests
{
    [Fact]
    public void LaPauseOuvreEtFermeLeMenuEtEchapLePanneauQuitter()
    {
        Partie.Demarrer(1, 0);
        Partie.Cliquer("GameManager PauseGame");
        Assert.True(UIManager.uim.menu_Panel.activeSelf);
        Partie.Cliquer("GameManager PauseGame");
        Assert.False(UIManager.uim.menu_Panel.activeSelf);
        // "key Escape" is a key press; Escape is expected to open the quit panel.
        Partie.Cliquer("key Escape");
        Assert.True(UIManager.uim.quitApplicationPanel.activeSelf);
    }

    [Fact]
    public void LEchoppeVendLesSouvenirsCochesQueLeJoueurPeutPayer()
    {
        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        Partie.Voyageur(p, "Kinko");
        p.piece = 9;
        int pioche = GameManager.gm.souvenirs.Count;

        Partie.Cliquer("PlayerManager ChoisirStation J1_Echoppe");
        Assert.True(Partie.Panneau("Echoppe_Panel").activeSelf);
        // The shop shows three souvenirs; a and b are the first and third.
        Assert.Equal(3, GameManager.gm.selectedCards.Count);
        CardClass a = GameManager.gm.selectedCards[0], b = GameManager.gm.selectedCards[2];

        // Selecting souvenir 1 twice unchecks it, so only 0 and 2 are bought at validation.
        Partie.Cliquer("UIManager SelectionnerSouvenir 0");
        Partie.Cliquer("UIManager SelectionnerSouvenir 1");
        Partie.Cliquer("UIManager SelectionnerSouvenir 2");
        Partie.Cliquer("UIManager SelectionnerSouvenir 1");
        Partie.Cliquer("UIManager ValiderEchoppe");

        Assert.Equal(new[] { a, b }, p.collection);
        Assert.Equal(9 - a.cout - b.cout, p.piece);
        // Only the two bought cards leave the souvenir deck.
        Assert.Equal(pioche - 2, GameManager.gm.souvenirs.Count);
        Assert.False(Partie.Panneau("Echoppe_Panel").activeSelf);
    }

    [Fact]
    public void LeRelaisProposeUnRepasDePlusQueDeJoueursEtNeVendQueCeQuiSePaie()
    {
        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        Partie.Voyageur(p, "Hiroshige");
        Partie.Placer(p, "J1_PanoramaMer");

        // With one human the relay offers two meals, one more than the player count.
        Partie.Cliquer("PlayerManager ChoisirStation Relais1");
        Assert.Equal(2, GameManager.gm.savedRepas.Count);
        Assert.True(Partie.Panneau("Relais_Panel").activeSelf);

        // With no coins the purchase is refused and the panel stays open for another choice.
        p.piece = 0;
        Partie.Cliquer("UIManager ValiderRepas 0");
        Assert.Empty(p.collection);
        Assert.True(Partie.Panneau("Relais_Panel").activeSelf);

        p.piece = 5;
        CardClass repas = GameManager.gm.savedRepas[0];
        Partie.Cliquer("UIManager ValiderRepas 0");
        Assert.Equal(new[] { repas }, p.collection);
        Assert.Equal(5 - repas.cout, p.piece);
        // The 6 points match the meal value expected in CartesTests.
        Assert.Equal(6, p.pointDeVictoire);
        Assert.False(Partie.Panneau("Relais_Panel").activeSelf);
    }

    [Fact]
    public void LOffrandeAuTempleChangeLesPiecesEnPoints()
    {
        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        Partie.Voyageur(p, "Kinko");
        p.piece = 2;

        Partie.Cliquer("PlayerManager ChoisirStation J1_Temple");
        Assert.True(Partie.Panneau("Temple_Panel").activeSelf);
        // Offering 0, or 3 with only 2 coins, is ignored and the panel stays open; offering 2
        // turns each coin into one point and closes it.
        Partie.Cliquer("UIManager ValiderTemple 0");
        Partie.Cliquer("UIManager ValiderTemple 3");
        Assert.Equal(2, p.piece);
        Assert.Equal(0, p.pointDeVictoire);

        Partie.Cliquer("UIManager ValiderTemple 2");
        Assert.Equal(0, p.piece);
        Assert.Equal(2, p.pointDeVictoire);
        Assert.Equal(2, p.offrandeTemple);
        Assert.False(Partie.Panneau("Temple_Panel").activeSelf);
    }

    [Fact]
    public void LaFinDuTourEtLeMinuteurPassentLaMain()
    {
        Partie.Demarrer(2, 0);
        PlayerClass premier = Partie.Courant();
        // The bird sound is expected to be silent during a move and to start when the turn ends.
        AudioSource oiseaux = GameObject.Find("Oiseaux").GetComponent<AudioSource>();
        Partie.Cliquer("PlayerManager ChoisirStation J1_Echoppe");
        Assert.True(GameObject.Find("Ambiance_Foret").GetComponent<AudioSource>().isPlaying);
        Assert.False(oiseaux.isPlaying);
        Partie.Cliquer("UIManager FinDuTour");
        Assert.True(oiseaux.isPlaying);
        PlayerClass second = Partie.Courant();
        Assert.NotSame(premier, second);

        // Three frames short of 5 * 30 the turn is still the second player's and it has not moved;
        // "wait 5" then lets the timer run out, which moves the player to station 2, passes the
        // turn and stops the timer.
        TimerScript.tm.SetTurnTimer(0, 5);
        Boucle.Frame(5 * 30 - 3);
        Assert.Same(second, Partie.Courant());
        Assert.Equal(0, second.idStationOccupied);
        Partie.Cliquer("wait 5");
        Assert.Equal(2, second.idStationOccupied);
        Assert.NotSame(second, Partie.Courant());
        Assert.False(TimerScript.tm.startTurnTimer);
    }

    [Fact]
    public void UneValidationNAgitQuePanneauOuvertEtLeTourQuApresLeChoix()
    {
        // Before any traveller is chosen there is no current player, so the station and end-turn
        // clicks must do nothing and log no error.
        Partie.Nouvelle(2, 0);
        Partie.Cliquer("GameManager StartGame");
        Partie.Cliquer("PlayerManager ChoisirStation J1_Temple");
        Partie.Cliquer("UIManager FinDuTour");
        Assert.Null(UIManager.uim.currentPlayer);
        Assert.Empty(Boucle.erreurs);

        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        Partie.Voyageur(p, "Kinko");
        p.piece = 0;
        Partie.Cliquer("PlayerManager ChoisirStation J1_Ferme");
        // No temple panel is open on the farm, so this validation must not spend coins; the 3 farm
        // coins stay.
        Partie.Cliquer("UIManager ValiderTemple 1");
        Assert.Equal(3, p.piece);
        Partie.Cliquer("UIManager FinDuTour");

        Partie.Placer(p, "J1_Ferme");
        // Validating meal 0 twice must buy one meal only, since the first purchase closes the
        // panel.
        Partie.Cliquer("PlayerManager ChoisirStation Relais1");
        Partie.Cliquer("UIManager ValiderRepas 0");
        Partie.Cliquer("UIManager ValiderRepas 0");
        Assert.Single(p.collection, c => c.categorie == CardClass.Categories.Relais);
    }

    [Fact]
    public void LesCartesMontreesEtNonPrisesRetournentSousLaPioche()
    {
        Partie.Demarrer(1, 0);
        int souvenirs = GameManager.gm.souvenirs.Count;
        Partie.Cliquer("PlayerManager ChoisirStation J1_Echoppe");
        // Ending the turn without buying returns the shown souvenirs to the deck, so the count is
        // unchanged; the encounter card goes back the same way, and selectedCards is emptied.
        Partie.Cliquer("UIManager FinDuTour");
        Assert.Equal(souvenirs, GameManager.gm.souvenirs.Count);

        int rencontres = GameManager.gm.rencontres.Count;
        Partie.Cliquer("PlayerManager ChoisirStation J1_Rencontre");
        Assert.True(Partie.Panneau("Rencontre_Panel").activeSelf);
        Partie.Cliquer("UIManager FinDuTour");
        Assert.Equal(rencontres, GameManager.gm.rencontres.Count);
        Assert.Empty(GameManager.gm.selectedCards);
    }
}
