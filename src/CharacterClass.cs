/*
 * Holds one character's data and runs its power. PouvoirCallMethod picks the power from the enum
 * name of the given player's character and calls the matching private method. That method opens
 * the character's UI panel and/or changes the player's coins, points or collection through the
 * GameManager, UIManager and PlayerManager singletons. Powers that draw or keep cards also send a
 * Photon RPC in online games. Mitsukuni and Sasayakko take card arguments as public methods of
 * their own, and their switch cases do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharacterClass : MonoBehaviour
{
    public enum CharacterName
    {
        Hiroshige,
        Chuubei,
        Kinko,
        Yoshiyasu,
        Satsuki,
        Mitsukuni,
        Sasayakko,

        Hirotada,
        Umegae,
        ZenEmon,

        Neutre,
    }

    public CharacterName nom;
    public int pieces;

    public Sprite image;
    public Sprite portrait;
    public Sprite collectionportrait;

    public GameObject prefab;

    public string pouvoirDescription;
    public Sprite pouvoirIcon;

    public void PouvoirCallMethod(PlayerClass p)
    {
        // The key comes from the player's character, not from this instance's nom. An enum value's
        // ToString gives its declared name, so Kinko yields "Pouvoir_Kinko". Only a value with no
        // declared name, such as an out-of-range cast integer, reaches default.
        string concatpowerMethodName = "Pouvoir_" + p.personnage.nom;

        switch (concatpowerMethodName)
        {
            case "Pouvoir_Hiroshige":
                Pouvoir_Hiroshige(p);
                break;

            case "Pouvoir_Chuubei":
                Pouvoir_Chuubei(p);
                break;

            case "Pouvoir_Kinko":
                Pouvoir_Kinko(p);
                break;

            case "Pouvoir_Yoshiyasu":
                Pouvoir_Yoshiyasu(p);
                break;

            case "Pouvoir_Satsuki":
                Pouvoir_Satsuki(p);
                break;

            case "Pouvoir_Mitsukuni":
                break;
            case "Pouvoir_Sasayakko":
                break;  

            case "Pouvoir_Hirotada":
                Pouvoir_Hirotada(p);
                break;

            case "Pouvoir_Umegae":
                Pouvoir_Umegae(p);
                break;

            case "Pouvoir_ZenEmon":
                Pouvoir_ZenEmon(p);
                break;

            case "Pouvoir_Neutre":
                Debug.Log("Le voyageur neutre n'a aucun pouvoir.");
                break;

            default:
                Debug.Log("Error. Bad PouvoirCallMethod parameter. Maybe the Character name is wrong.");
                break;
        }

        // In an offline game, the power panel is hidden after the power runs whenever the player's
        // id differs from yourPlayerIdOnNetwork.
        if (GameManager.gm.offlineGame && p.id != GameManager.gm.yourPlayerIdOnNetwork)
        {
            UIManager.uim.characterPouvoir_Panel.SetActive(false);
        }
    }

    void Pouvoir_Hiroshige(PlayerClass p)
    {
        UIManager.uim.SetHiroshigePanel();
    }

    void Pouvoir_Chuubei(PlayerClass p)
    {
        // The drawn encounter is applied to p at once. Online, the other clients get p's id, the
        // card id and the encounter name as a string to apply the same encounter.
        CardClass c = GameManager.gm.PiocherUneCarteAuDessus(GameManager.gm.rencontres);
        c.EffetRencontre(p, c.rencontreNom);

        if (GameManager.gm.onlineGame)
        {
            PlayerManager.pmscript.photonView.RPC("EffetRencontre_Online", PhotonTargets.Others, p.id, c.id, c.rencontreNom.ToString());
        }

        UIManager.uim.SetChuubeiPanel(c);

        GameManager.gm.selectedCards.Remove(c);
    }

    void Pouvoir_Kinko(PlayerClass p)
    {
        // && binds tighter than ||, so the panel opens for a human player in a game that is not
        // offline, or for whichever player matches the local network id.
        if (!GameManager.gm.offlineGame && !p.isIA || p.id == GameManager.gm.yourPlayerIdOnNetwork)
            UIManager.uim.SetKinkoPanel();
    }

    void Pouvoir_Yoshiyasu(PlayerClass p)
    {
    }

    void Pouvoir_Satsuki(PlayerClass p)
    {
        if (!GameManager.gm.offlineGame && !p.isIA || p.id == GameManager.gm.yourPlayerIdOnNetwork)
            UIManager.uim.SetSatsukiPanel();
    }

    public void Pouvoir_Mitsukuni(PlayerClass p, CardClass c)
    {
        // p est le joueur utilisant Mitsukuni
        if (!GameManager.gm.onlineGame && !p.isIA || p.id == GameManager.gm.yourPlayerIdOnNetwork)
        {
            UIManager.uim.SetMitsukuniPanel();
        }

        // Whatever happens with the panel, only Accomplissements or SourceChaude cards give the
        // player one non-collection point.
        if (c.categorie == CardClass.Categories.Accomplissements || c.categorie == CardClass.Categories.SourceChaude)
        { 
            PlayerManager.pmscript.AddNonCollectionPoints(p, 1);
        }
    }

    public void Pouvoir_Sasayakko(PlayerClass p, List<CardClass> cards)
    {
        // p est le joueur utilisant Sasayakko
        // cards est la liste des cartes reçue par Sasayakko

        if (cards.Count >= 2)
        {
            CardClass cardChosenToKeep = null;

            foreach (CardClass card in cards)
            {		
                // Uses Unity's object-to-bool conversion, which is false while no card has been
                // chosen yet.
                if (!cardChosenToKeep)
                {
                    cardChosenToKeep = card;	
                }
                else if (card.cout < cardChosenToKeep.cout)
                {
                    cardChosenToKeep = card;
                }

            }		

            PlayerManager.pmscript.AddCardToCollection(p, cardChosenToKeep);

            if (GameManager.gm.onlineGame)
            {
                // Online, the kept card is sent to the other clients by player id and card name.
                PlayerManager.pmscript.photonView.RPC("ValiderFreeItemSasayakko", PhotonTargets.Others, p.id, cardChosenToKeep.nom);
            }

            UIManager.uim.saveEchoppeToggle.Remove(cardChosenToKeep);
            GameManager.gm.selectedCards.Remove(cardChosenToKeep);
        }
    }

    void Pouvoir_Hirotada(PlayerClass p)
    {
        if (!GameManager.gm.onlineGame && !p.isIA || p.id == GameManager.gm.yourPlayerIdOnNetwork)
            UIManager.uim.SetHirotadaPanel();

        // The player's coin count is raised by one directly, and one coin is also passed to
        // AddCoinsToTemple for the same player.
        p.piece = p.piece + 1;
        PlayerManager.pmscript.AddCoinsToTemple(p, 1);
    }

    void Pouvoir_Umegae(PlayerClass p)
    {
        if (!GameManager.gm.onlineGame && !p.isIA || p.id == GameManager.gm.yourPlayerIdOnNetwork)
            UIManager.uim.SetUmegaePanel();

        PlayerManager.pmscript.AddNonCollectionPoints(p, 1);
        PlayerManager.pmscript.AddCoins(p, 1);
    }

    void Pouvoir_ZenEmon(PlayerClass p)
    {
        if (!GameManager.gm.onlineGame && !p.isIA || p.id == GameManager.gm.yourPlayerIdOnNetwork)
            UIManager.uim.SetZenEmonPanel();
    }

}
