using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The AI of a player: it moves to the nearest free station ahead and makes the station's choices
/// through the same validations as a human.
/// </summary>
public class IAScript : MonoBehaviour
{
    public GameObject feedbackPoint;
    public GameObject feedbackCoin;

    private bool tourEnCours;

    public void LancerTourIA()
    {
        PlayerClass p = GetComponent<PlayerClass>();
        if (tourEnCours || p.isMoving)
        {
            return;
        }

        List<GameObject> devant = PlateauManager.pm.stations.FindAll(st => st.GetComponent<StationClass>().id > p.idStationOccupied);
        devant.Sort((a, b) => a.GetComponent<StationClass>().id.CompareTo(b.GetComponent<StationClass>().id));
        foreach (GameObject station in devant)
        {
            if (PlayerManager.pmscript.ChoisirStation(station))
            {
                tourEnCours = true;
                return;
            }
        }
    }

    /// <summary>The souvenirs it buys: in the order drawn, as long as its purse pays for them.</summary>
    public List<CardClass> ChoisirLesObjetsEchoppe(List<CardClass> cards)
    {
        int budget = GetComponent<PlayerClass>().piece;
        List<CardClass> choix = new List<CardClass>();
        foreach (CardClass c in cards)
        {
            if (c && c.cout <= budget)
            {
                choix.Add(c);
                budget -= c.cout;
            }
        }
        return choix;
    }

    /// <summary>Yoshiyasu draws two encounters, keeps the first and puts the other under the pile.</summary>
    public void PouvoirYoshiyasu()
    {
        CardClass gardee = GameManager.gm.PiocherUneCarteAuDessus(GameManager.gm.rencontres);
        CardClass autre = GameManager.gm.PiocherUneCarteAuDessus(GameManager.gm.rencontres);
        if (autre)
        {
            GameManager.gm.RemettreCarteEnDessousDeLaPioche(autre, GameManager.gm.rencontres);
        }
        if (gardee)
        {
            gardee.EffetRencontre(GetComponent<PlayerClass>(), gardee.rencontreNom);
        }
    }

    /// <summary>
    /// The station's effect with the AI's choices: the souvenirs it can pay, the first meal it can
    /// pay and has not eaten, the first choice of its power, an offering of a third of its purse (1 to 3).
    /// </summary>
    public void LancerEffetStationUneFoisArriver()
    {
        PlayerClass p = GetComponent<PlayerClass>();
        StationClass s = p.stationActuelle.GetComponent<StationClass>();

        if (p.isNeutre)
        {
            // Le voyageur neutre compte son passage au temple et ouvre le menu du relais.
            if (s.type == StationClass.Stations.Temple)
            {
                p.offrandeTemple++;
            }
            else if (s.type == StationClass.Stations.Relais)
            {
                s.ExecuterActionStation(gameObject);
            }
            return;
        }

        switch (s.type)
        {
            case StationClass.Stations.Temple:
                if (p.piece > 0)
                {
                    UIManager.uim.ValiderTemple(Mathf.Clamp(p.piece / 3, 1, 3));
                }
                break;
            case StationClass.Stations.Echoppe:
                UIManager.uim.saveEchoppeToggle.AddRange(s.ExecuterActionStation(gameObject));
                UIManager.uim.ValiderEchoppe();
                break;
            case StationClass.Stations.Relais:
                // Satsuki prend le repas offert; Hiroshige avance le premier panorama qu'il n'a pas fini.
                s.ExecuterActionStation(gameObject);
                UIManager.uim.ValiderRepas(p.personnage.nom == CharacterClass.CharacterName.Satsuki ? -1 : GameManager.gm.savedRepas.FindIndex(c => UIManager.uim.PrixDuRepas(p, c) <= p.piece && !p.collection.Exists(x => x.nom == c.nom)));
                UIManager.uim.ValiderPouvoir(0);
                break;
            case StationClass.Stations.Rencontre:
                s.ExecuterActionStation(gameObject);
                if (p.personnage.nom == CharacterClass.CharacterName.Umegae)
                {
                    p.personnage.PouvoirCallMethod(p);
                }
                break;
            default:
                s.ExecuterActionStation(gameObject);
                break;
        }
    }

    public void FinDuTourIA()
    {
        tourEnCours = false;
        GetComponent<PlayerClass>().currentOffrandeTemple = 0;
        UIManager.uim.CloseActionPanel();
    }
}
