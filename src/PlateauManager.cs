using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The road: its stations in road order from Edo, the inns that start and end the game in each
/// direction, and the map points of each journey.
/// </summary>
public class PlateauManager : MonoBehaviour
{
    public static PlateauManager pm;

    // Dans l'ordre de la route; chaque station est rangée sous "Journee{k}" et chaque relais sous "Relais".
    public List<GameObject> stations;

    public GameObject startRelais;
    public GameObject endRelais;
    public GameObject startRelais_AidoTokyo;
    public GameObject endRelais_AidoTokyo;

    public bool batimentStayColored;

    void Awake()
    {
        pm = this;
    }

    /// <summary>
    /// Ids grow in the walking direction from 0 at the start inn; seats follow the number of players;
    /// the map gets one point a station under the panel of its journey.
    /// </summary>
    public void SetPlateau()
    {
        bool sensInverse = GameManager.gm.isAidoToTokyo;
        int nbJoueurs = PlayerManager.pmscript.howManyPlayers;
        Transform points = UIManager.uim.map_Panel.transform.FindChild("Points_Panel");

        for (int k = 1; k <= 4; k++)
        {
            foreach (Transform point in points.FindChild("Journee" + k + "_Panel"))
            {
                Destroy(point.gameObject);
            }
        }

        for (int i = 0; i < stations.Count; i++)
        {
            StationClass s = stations[i].GetComponent<StationClass>();
            s.id = sensInverse ? stations.Count - 1 - i : i;

            if (s.type == StationClass.Stations.Relais)
            {
                // Tous les voyageurs tiennent au relais, le voyageur neutre compris.
                s.emplacements = nbJoueurs + (PlayerManager.pmscript.anyNeutrePlayer ? 1 : 0);
                continue;
            }
            s.emplacements = s.doubleemplacement && nbJoueurs >= 4 ? 2 : 1;

            int journee = int.Parse(stations[i].transform.parent.name.Substring("Journee".Length));
            GameObject point = new GameObject("Station_" + s.id + "_Point");
            point.transform.SetParent(points.FindChild("Journee" + (sensInverse ? 5 - journee : journee) + "_Panel"));
            new GameObject("logo").AddComponent<RectTransform>().transform.SetParent(point.transform);
            if (s.doubleemplacement)
            {
                new GameObject("Emplacement2_Point").transform.SetParent(point.transform);
            }
        }

        startRelais = stations[0];
        endRelais = stations[stations.Count - 1];
        startRelais_AidoTokyo = endRelais;
        endRelais_AidoTokyo = startRelais;

        SetStationsJourney();
    }

    /// <summary>The stations of the journey idJourney are the ones shown on the map and painted.</summary>
    public void SetStationsJourney()
    {
        int idJourney = PlayerManager.pmscript.idJourney;
        Transform points = UIManager.uim.map_Panel.transform.FindChild("Points_Panel");

        for (int k = 1; k <= 4; k++)
        {
            points.FindChild("Journee" + k + "_Panel").gameObject.SetActive(k == idJourney);
        }

        foreach (GameObject st in stations)
        {
            if (points.FindChild("Journee" + idJourney + "_Panel/Station_" + st.GetComponent<StationClass>().id + "_Point"))
            {
                st.GetComponent<StationClass>().needToPaint = true;
            }
        }
    }

    public void ResetStations()
    {
        foreach (GameObject st in stations)
        {
            StationClass s = st.GetComponent<StationClass>();
            s.occupants.Clear();
            s.isPopped = false;
            s.StopFXOnStation();
            s.UnColorStation();

            foreach (Animator place in st.transform.FindChild("Emplacement").GetComponentsInChildren<Animator>())
            {
                place.SetBool("isPainted", false);
            }
        }
    }
}
