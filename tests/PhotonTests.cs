using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotonTests
{
    static Transform SalleAttente()
    {
        return UIManager.uim.startgame_Panel.transform.Find("WaitingRoom_Panel");
    }

    [Fact]
    public void LaSalleSeRemplitPuisLHoteLaFerme()
    {
        Partie.Nouvelle(2, 0, enLigne: true);
        Partie.Cliquer("GameManager CreateNewGameTest");
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal("Waiting for players... 1 / 2", SalleAttente().Find("Panel/Text").GetComponent<Text>().text);

        Partie.Cliquer("join");
        Assert.True(SalleAttente().Find("Panel/Button_Start").gameObject.activeSelf);
        Assert.False(PhotonNetwork.room.open);

        Partie.Cliquer("GameManager QuitWaitingRoom");
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(UIManager.uim.masterClientQuit_Panel.activeSelf);
    }

    [Fact]
    public void LeJoueurPartiAvantSonChoixEstJoueParLIA()
    {
        Partie.Nouvelle(2, 0, enLigne: true);
        Partie.Cliquer("GameManager CreateNewGameTest");
        Partie.Cliquer("join");
        Partie.Cliquer("GameManager StartOnlineGame");
        Assert.True(UIManager.uim.sceneChoixPersonnage.activeSelf);
        Assert.Equal(2, UIManager.uim.saveCharacter.Count);

        string choix = Partie.Propose();
        Partie.Cliquer("UIManager ChoisirVoyageur " + choix);
        Assert.Equal(choix, Partie.Joueur(1).personnage.nom.ToString());

        Partie.Cliquer("leave 2");
        Assert.Equal(2, PlayerManager.pmscript.players.Count);
        Assert.True(Partie.Joueur(2).isIA);
        Assert.DoesNotContain(Partie.Joueur(2).personnage.nom.ToString(), GameManager.gm.voyageursToAvoid);
        Assert.True(GameManager.gm.gameLaunched);
        Assert.False(UIManager.uim.sceneChoixPersonnage.activeSelf);
        if (!Partie.Courant().isIA)
        {
            Partie.Cliquer("PlayerManager ChoisirStation J1_Temple");
            Partie.Cliquer("UIManager FinDuTour");
        }
        Assert.True(Partie.Joueur(2).idStationOccupied > 0);

        PhotonServeur.PerdreConnexion();
        Boucle.Frame();
        Assert.True(GameManager.gm.reconnectingToServerPanel.activeSelf);
        Demarrage.Attendre();
        Assert.Equal("menu", Demarrage.sceneActive);
        Assert.Empty(Boucle.erreurs);
    }

    [Fact]
    public void EnLigneLesCoupsEtLesToursPassentParLesRPC()
    {
        Partie.Nouvelle(2, 0, enLigne: true);
        Partie.Cliquer("GameManager CreateNewGameTest");
        Partie.Cliquer("join");
        Partie.Cliquer("GameManager StartOnlineGame");
        string local = Partie.Propose();
        string distant = UIManager.uim.saveCharacter[0].nom.ToString();
        Partie.Cliquer("rpc GameManager ChoseCharacter 2 " + distant);
        Partie.Cliquer("UIManager ChoisirVoyageur " + local);
        Assert.Equal(distant, Partie.Joueur(2).personnage.nom.ToString());
        Assert.Equal(1, Partie.Courant().ordre);

        PlayerClass joueur = Partie.Joueur(1), autre = Partie.Joueur(2);
        if (Partie.Courant() == joueur)
        {
            Partie.Cliquer("PlayerManager ChoisirStation J1_Temple");
            Partie.Cliquer("UIManager ValiderTemple 1");
            Partie.Cliquer("UIManager FinDuTour");
        }
        Assert.Same(autre, Partie.Courant());
        Assert.Contains("RefreshFirstPlayerForAll", PhotonServeur.messagesEnvoyes);
        Partie.Cliquer("PlayerManager ChoisirStation J1_Echoppe");
        Assert.Equal(0, autre.idStationOccupied);

        Partie.Cliquer("rpc PlayerManager ChoisirStation_Online 2 1");
        Partie.Cliquer("rpc GameManager SendFinDeTourToPlayers");
        Assert.Equal(1, autre.idStationOccupied);
        Assert.NotSame(autre, Partie.Courant());
        Assert.Empty(Boucle.erreurs);
    }
}
