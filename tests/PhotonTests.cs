/*
 * Checks the online flow through PhotonNetwork, driven by command lines. "join", "leave n",
 * "lost", "back" and "rpc ..." act for other clients and the connection, and
 * PhotonServeur.messagesEnvoyes records the RPCs sent. The tests cover the waiting room, players
 * leaving before choosing a traveller, reconnection, and turns passed by RPC.
 */
using System.Linq;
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
        // The creator is master and alone in a two-seat room.
        Assert.Equal("Waiting for players... 1 / 2", SalleAttente().Find("Panel/Text").GetComponent<Text>().text);

        // A second player fills the room, which is expected to close it and show the start button.
        Partie.Cliquer("join");
        Assert.True(SalleAttente().Find("Panel/Button_Start").gameObject.activeSelf);
        Assert.False(PhotonNetwork.room.open);

        // When the host quits the waiting room it leaves the room and the master-quit panel is
        // shown.
        Partie.Cliquer("GameManager QuitWaitingRoom");
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(UIManager.uim.masterClientQuit_Panel.activeSelf);
    }

    /// <summary>
    /// Creates a room for the given count, has the others join and starts the game.
    /// </summary>
    static void SalleLancee(int joueurs)
    {
        Partie.Nouvelle(joueurs, 0, enLigne: true);
        Partie.Cliquer("GameManager CreateNewGameTest");
        for (int i = 1; i < joueurs; i++)
        {
            Partie.Cliquer("join");
        }
        Partie.Cliquer("GameManager StartOnlineGame");
    }

    [Fact]
    public void LesPartantsAvantLeurChoixOntChacunUnAutreVoyageur()
    {
        SalleLancee(5);
        Partie.Cliquer("UIManager ChoisirVoyageur " + Partie.Propose());
        // Player 5 chooses by RPC, then players 2, 3 and 4 leave before choosing; five distinct
        // travellers are still expected, player 4 becomes an AI and the game launches.
        Partie.Cliquer("rpc GameManager ChoseCharacter 5 " + UIManager.uim.saveCharacter[6].nom);
        foreach (string partant in new[] { "2", "3", "4" })
        {
            Partie.Cliquer("leave " + partant);
        }
        Assert.Equal(5, PlayerManager.pmscript.players.Select(p => p.GetComponent<PlayerClass>().personnage).Distinct().Count());
        Assert.True(Partie.Joueur(4).isIA);
        Assert.True(GameManager.gm.gameLaunched);
        Assert.Empty(Boucle.erreurs);

        // With two players, the other one leaving is expected to end the game for the host.
        SalleLancee(2);
        Partie.Cliquer("leave 2");
        Assert.True(UIManager.uim.masterClientQuit_Panel.activeSelf);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void LaConnexionPerdueRevientPendantLeChoixEtLaPartie()
    {
        SalleLancee(3);
        // Losing and regaining the connection during the traveller choice closes the reconnect
        // panel and keeps network id 1.
        Partie.Cliquer("lost");
        Partie.Cliquer("back");
        Assert.False(GameManager.gm.reconnectingToServerPanel.activeSelf);
        Assert.Equal(1, GameManager.gm.yourPlayerIdOnNetwork);
        Assert.Empty(Boucle.erreurs);

        Partie.Cliquer("UIManager ChoisirVoyageur " + Partie.Propose());
        // Alone after players 2 and 3 leave, a lost connection shows the panel; on return the host
        // is expected to resend positions and medallions.
        Partie.Cliquer("leave 2");
        Partie.Cliquer("leave 3");
        Partie.Cliquer("lost");
        Assert.True(GameManager.gm.reconnectingToServerPanel.activeSelf);
        Partie.Cliquer("back");
        Assert.False(GameManager.gm.reconnectingToServerPanel.activeSelf);
        Assert.True(PhotonNetwork.inRoom);
        Assert.Contains("SendPlayerPositionToClients", PhotonServeur.messagesEnvoyes);
        Assert.Contains("RefreshMedaillonsPlayers", PhotonServeur.messagesEnvoyes);
        Assert.Empty(Boucle.erreurs);

        // Staying disconnected for 65 * 30 frames is expected to return to the menu scene.
        Partie.Cliquer("lost");
        Boucle.Frame(65 * 30);
        Assert.Equal("menu", Demarrage.sceneActive);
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
        // If the local player moves first it plays a temple turn so that the turn reaches the
        // remote player.
        if (Partie.Courant() == joueur)
        {
            Partie.Cliquer("PlayerManager ChoisirStation J1_Temple");
            Partie.Cliquer("UIManager ValiderTemple 1");
            Partie.Cliquer("UIManager FinDuTour");
        }
        Assert.Same(autre, Partie.Courant());
        Assert.Contains("RefreshFirstPlayerForAll", PhotonServeur.messagesEnvoyes);
        // A local click on the remote player's turn must not move it; only the
        // ChoisirStation_Online RPC does, and the end-of-turn RPC passes the turn on.
        Partie.Cliquer("PlayerManager ChoisirStation J1_Echoppe");
        Assert.Equal(0, autre.idStationOccupied);

        Partie.Cliquer("rpc PlayerManager ChoisirStation_Online 2 1");
        Partie.Cliquer("rpc GameManager SendFinDeTourToPlayers");
        Assert.Equal(1, autre.idStationOccupied);
        Assert.NotSame(autre, Partie.Courant());
        Assert.Empty(Boucle.erreurs);
    }
}
