/*
 * Follows one move frame by frame with Boucle.Frame until the player stops walking. It checks that
 * the walk animation played, that the player ends within 0.2 units of the first place, that it
 * strikes its win pose and that the place is painted.
 */
using UnityEngine;
using Xunit;

public class MoteurTests
{
    [Fact]
    public void UnJoueurMarcheJusquaSaStationEtYEstAccueilli()
    {
        Partie.Demarrer(1, 0);
        PlayerClass p = Partie.Joueur(1);
        Animator anim = p.mesh.GetComponent<Animator>();
        StationClass ferme = Partie.Station("J1_Ferme");

        Assert.True(PlayerManager.pmscript.ChoisirStation(ferme.gameObject));
        bool aMarche = false;
        int frames = 0;
        // Capped at 1000 frames so an endless walk fails the test; aMarche records whether the
        // walk flag was set at any frame.
        while (p.isMoving && frames++ < 1000)
        {
            Boucle.Frame();
            aMarche |= anim.GetBool("towalk");
        }

        Assert.True(aMarche);
        Assert.True(frames > 30);
        Assert.False(p.isMoving);
        Assert.True(Vector3.Distance(p.transform.position, ferme.transform.Find("Emplacement/Place1/Place_Position").position) <= 0.2f);
        Assert.False(anim.GetBool("towalk"));
        Assert.Contains("WinPose", anim.triggers);
        Assert.True(ferme.transform.Find("Emplacement/Place1").GetComponent<Animator>().GetBool("isPainted"));
        Assert.Empty(Boucle.erreurs);
    }
}
