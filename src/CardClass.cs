/*
 * Holds one card's data, as read from the cards file, and the effects applied when a player takes
 * an encounter, hot spring or panorama card. Encounter and hot spring effects add a card to the
 * player's collection and give points through PlayerManager. Panoramas instead count a level per
 * player and give its number in points; finishing one hands over the matching accomplishment card,
 * which is taken out of GameManager's pile. Mitsukuni's power runs after a hot spring or an
 * accomplishment.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One card of a deck (meal, souvenir, encounter, hot spring, panorama or accomplishment) and the
/// effects that give it to a player.
/// </summary>
public class CardClass : MonoBehaviour
{
    /// <summary>
    /// Each category has its own deck in GameManager, filled when the cards are loaded.
    /// </summary>
    public enum Categories { Relais, Echoppe, Rencontre, SourceChaude, Panorama, Accomplissements }
    /// <summary>
    /// Encounter cards get this value by parsing their own name, so their name must be exactly one
    /// of these.
    /// </summary>
    public enum Rencontres { Annaibito, Samurai }
    public enum Familles { nourriture, culture, accessoire, vetement }

    public int id;
    public string nom;
    public int cout;
    public int valeurVictoire;
    public Familles echoppeFamille;
    public Categories categorie;
    public Rencontres rencontreNom;

    /// <summary>
    /// This card is the one collected, but the effect follows the rencontre argument, not
    /// rencontreNom. A Samurai gives 3 points.
    /// </summary>
    public void EffetRencontre(PlayerClass p, Rencontres rencontre)
    {
        PlayerManager.pmscript.AddCardToCollection(p, this);

        switch (rencontre)
        {
            case Rencontres.Samurai:
                PlayerManager.pmscript.AddNonCollectionPoints(p, 3);
                break;
            case Rencontres.Annaibito:
                // Le guide fait avancer le premier panorama que le joueur n'a pas terminé.
                if (p.niveauPanoramaRiziere < 3)
                    GameManager.gm.PiocherUnPanorama(p, "Panorama Riziere");
                else if (p.niveauPanoramaMontagne < 4)
                    GameManager.gm.PiocherUnPanorama(p, "Panorama Montagne");
                else if (p.niveauPanoramaMer < 5)
                    GameManager.gm.PiocherUnPanorama(p, "Panorama Mer");
                break;
        }
    }

    /// <summary>
    /// The card given as c, not this one, is collected and gives its valeurVictoire in points.
    /// </summary>
    public void EffetSourceChaude(PlayerClass p, CardClass c)
    {
        PlayerManager.pmscript.AddCardToCollection(p, c);
        PlayerManager.pmscript.AddNonCollectionPoints(p, c.valeurVictoire);

        if (p.personnage.nom == CharacterClass.CharacterName.Mitsukuni)
        {
            p.personnage.Pouvoir_Mitsukuni(p, c);
        }
    }

    /// <summary>
    /// Part k of a panorama is worth k points; the first traveller to finish a panorama wins its
    /// accomplishment card.
    /// </summary>
    public void EffetPanorama(PlayerClass p, CardClass c)
    {
        // niveau is the level after the step, or 0 when the panorama is already full: Mer 5,
        // Montagne 4, Riziere 3. Any other name counts as Riziere. For example Montagne at 2 goes
        // to 3 and gives 3 points.
        int niveau;
        switch (c.nom)
        {
            case "Panorama Mer":
                niveau = p.niveauPanoramaMer < 5 ? ++p.niveauPanoramaMer : 0;
                break;
            case "Panorama Montagne":
                niveau = p.niveauPanoramaMontagne < 4 ? ++p.niveauPanoramaMontagne : 0;
                break;
            default:
                niveau = p.niveauPanoramaRiziere < 3 ? ++p.niveauPanoramaRiziere : 0;
                break;
        }

        if (niveau == 0)
        {
            Debug.Log("Vous avez déjà compléter ce panorama!");
            return;
        }

        PlayerManager.pmscript.AddNonCollectionPoints(p, niveau);

        // The accomplishment is matched by the panorama's name and removed from the pile, so only
        // the first traveller to finish gets it. Without one left, the last part gives only its
        // level points.
        CardClass accomplissement = GameManager.gm.accomplissements.Find(a => a.nom == c.nom);
        bool panoramaComplet = (c.nom == "Panorama Mer" && niveau == 5) || (c.nom == "Panorama Montagne" && niveau == 4) || (c.nom == "Panorama Riziere" && niveau == 3);
        if (panoramaComplet && accomplissement)
        {
            GameManager.gm.accomplissements.Remove(accomplissement);
            PlayerManager.pmscript.AddCardToCollection(p, accomplissement);
            PlayerManager.pmscript.AddNonCollectionPoints(p, accomplissement.valeurVictoire);

            if (p.personnage.nom == CharacterClass.CharacterName.Mitsukuni)
            {
                p.personnage.Pouvoir_Mitsukuni(p, accomplissement);
            }
        }
    }
}
