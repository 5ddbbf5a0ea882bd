/*
 * Tests for board setup, route direction and the move to the next day, all driven through the
 * Partie helper. The first test checks a four-player start. The second clicks the direction toggle
 * before StartGame and checks that start, end and station ids follow the new direction. The third
 * advances frames through Boucle until every traveller reaches Relais1 and the day-2 map panel
 * opens.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlateauTests
{
    /// <summary>
    /// Looks up a child under the map's "Points_Panel"; Transform.Find returns null when the path
    /// does not exist.
    /// </summary>
    static Transform Carte(string chemin)
    {
        return UIManager.uim.map_Panel.transform.Find("Points_Panel/" + chemin);
    }

    [Fact]
    public void QuatreVoyageursAuDepartEtLaPremiereJourneeOuverte()
    {
        Partie.Demarrer(4, 0);

        Assert.All(PlayerManager.pmscript.players, p => Assert.Contains(p, Partie.Station("Relais0").occupants));
        Assert.True(Carte("Journee1_Panel").gameObject.activeSelf);
        Assert.False(Carte("Journee2_Panel").gameObject.activeSelf);
        // Day 1 must show exactly 8 station points.
        Assert.Equal(8, Carte("Journee1_Panel").childCount);
        Assert.NotNull(Carte("Journee1_Panel/Station_1_Point/Emplacement2_Point"));
        // Slot counts depend on player count: with four players J1_Echoppe has 2 slots and Relais4
        // has 4, while the three-player game below gives J1_Echoppe only 1.
        Assert.Equal(2, Partie.Station("J1_Echoppe").emplacements);
        Assert.Equal(4, Partie.Station("Relais4").emplacements);
    }

    [Fact]
    public void LaRouteSeParcourtDansLAutreSens()
    {
        Partie.Nouvelle(3, 0);
        // The direction toggle is clicked before StartGame.
        Partie.Cliquer("GameManager SetParcoursSens");
        Partie.Cliquer("GameManager StartGame");

        Assert.Same(Partie.Station("Relais4").gameObject, PlayerManager.pmscript.startRelais);
        Assert.Same(Partie.Station("Relais0").gameObject, PlayerManager.pmscript.endRelais);
        // Ids are renumbered from the new start, so Relais4 becomes 0, its neighbour
        // J4_PanoramaMer becomes 1 and the far relais becomes 36.
        Assert.Equal(0, Partie.Station("Relais4").id);
        Assert.Equal(1, Partie.Station("J4_PanoramaMer").id);
        Assert.Equal(36, Partie.Station("Relais0").id);
        Assert.NotNull(Carte("Journee1_Panel/Station_1_Point"));
        Assert.Equal(1, Partie.Station("J1_Echoppe").emplacements);
    }

    [Fact]
    public void QuandTousSontAuRelaisLaJourneeSuivanteSOuvre()
    {
        Partie.Nouvelle(0, 3);
        GameManager.gm.StartGame();
        StationClass relais = Partie.Station("Relais1");
        // The 20000-frame cap makes the test fail on the assertions below instead of hanging if
        // the travellers never all arrive.
        for (int i = 0; i < 20000 && relais.occupants.Count < 3; i++)
        {
            Boucle.Frame();
        }
        Assert.Equal(3, relais.occupants.Count);
        Assert.Equal(2, PlayerManager.pmscript.idJourney);
        Assert.True(PlayerManager.pmscript.allPlayersRelais);

        // The panel switch can land frames after the last arrival, so a further 300 frames are
        // allowed for it.
        for (int i = 0; i < 300 && !Carte("Journee2_Panel").gameObject.activeSelf; i++)
        {
            Boucle.Frame();
        }
        Assert.True(Carte("Journee2_Panel").gameObject.activeSelf);
        Assert.False(Carte("Journee1_Panel").gameObject.activeSelf);
        // Boucle.erreurs must stay empty through every simulated frame.
        Assert.Empty(Boucle.erreurs);
    }
}
