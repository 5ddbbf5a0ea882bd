/*
 * Drives the one game camera and the opening of station panels. Awake publishes the instance in
 * the static ccs, and every move sets the position at once as a fixed offset from a station or
 * from the current player: a wide view or a close zoom. The Launch…Transition methods all return
 * the same coroutine. It sets isScripted for half a second while the camera jumps to the current
 * player's station, then shows the named panel under the UI canvas and writes a text or a list of
 * cards into its Text child. StartIAGame starts the turn of a first player who is an AI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game camera: it follows the road, zooms on an arriving traveller and leads into the station
/// panels.
/// </summary>
public class CameraNewControlsScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds the last instance to wake.
    /// </summary>
    public static CameraNewControlsScript ccs;

    public bool isScripted;

    /// <summary>
    /// The wide view sits 12 up and 12 back from its target; the zoom at 4 and 4 frames the
    /// traveller more closely.
    /// </summary>
    private static readonly Vector3 vueNormale = new Vector3(0, 12, -12);
    private static readonly Vector3 vueZoom = new Vector3(0, 4, -4);

    void Awake()
    {
        ccs = this;
    }

    public void ActivateCamera(GameObject cameraObject)
    {
        cameraObject.GetComponent<Camera>().enabled = true;
    }

    public void InitializeCamera()
    {
        List<GameObject> stations = PlateauManager.pm.stations;
        // The list is in PlateauManager's order: a journey from Aido to Tokyo starts at its last
        // entry, any other at its first.
        MoveCameraToStation(GameManager.gm.isAidoToTokyo ? stations[stations.Count - 1] : stations[0]);
    }

    public void MoveCameraToStation(GameObject station)
    {
        transform.position = station.transform.position + vueNormale;
    }

    /// <summary>The camera goes to the inn where the journey starts.</summary>
    public void MoveToPathJourney(int idJourney)
    {
        // Inns are counted along a copy sorted by station id, so journey k is the k-th inn. For
        // example idJourney 2 stops at the second Relais met. With 0 or a number above the count
        // of inns, the camera does not move.
        int relais = 0;
        List<GameObject> route = new List<GameObject>(PlateauManager.pm.stations);
        route.Sort((a, b) => a.GetComponent<StationClass>().id.CompareTo(b.GetComponent<StationClass>().id));
        foreach (GameObject station in route)
        {
            if (station.GetComponent<StationClass>().type == StationClass.Stations.Relais && ++relais == idJourney)
            {
                MoveCameraToStation(station);
            }
        }
    }

    public void ZoomAuto()
    {
        transform.position = UIManager.uim.currentPlayer.transform.position + vueZoom;
    }

    public void BackToNormalZoom()
    {
        transform.position = UIManager.uim.currentPlayer.transform.position + vueNormale;
    }

    /// <summary>Starts the first turn when the first player is an AI.</summary>
    public void StartIAGame()
    {
        GameObject premier = UIManager.uim.currentPlayer;
        // In an online game only the master client starts the AI turn; offline the local client
        // always does.
        if (premier && premier.GetComponent<PlayerClass>().isIA && (!GameManager.gm.onlineGame || PhotonNetwork.isMasterClient))
        {
            premier.GetComponent<IAScript>().LancerTourIA();
        }
    }

    #region Transitions

    /// <summary>
    /// isScripted stays true during the half-second wait after the jump, then the panel is found
    /// among the canvas's direct children by name. Its Text child is written only when a text is
    /// given, so the inn and temple panels keep the text they had.
    /// </summary>
    private IEnumerator OuvrirPanel(string panel, string texte)
    {
        isScripted = true;
        MoveCameraToStation(UIManager.uim.currentPlayer.GetComponent<PlayerClass>().stationActuelle);
        yield return new WaitForSeconds(0.5f);
        isScripted = false;

        GameObject panneau = UIManager.uim.canvas_UI.transform.FindChild(panel).gameObject;
        panneau.SetActive(true);
        if (texte != null)
        {
            panneau.transform.FindChild("Text").GetComponent<Text>().text = texte;
        }
    }

    /// <summary>
    /// Each card becomes a line "name (cost)"; null entries add nothing.
    /// </summary>
    private string NomsDesCartes(List<CardClass> cards)
    {
        string noms = "";
        foreach (CardClass c in cards)
        {
            noms += c ? c.nom + " (" + c.cout + ")\n" : "";
        }
        return noms;
    }

    public IEnumerator LaunchRelaisTransition()
    {
        return OuvrirPanel("Relais_Panel", null);
    }

    public IEnumerator LaunchEchoppeTransition(List<CardClass> cards)
    {
        return OuvrirPanel("Echoppe_Panel", NomsDesCartes(cards));
    }

    /// <summary>The encounters shown are the selected cards that ValiderRencontre chooses from.</summary>
    public IEnumerator LaunchRencontreTransition(List<CardClass> cards)
    {
        // The selection is emptied first, so it then holds exactly the encounters shown.
        GameManager.gm.ResetSelectedCards();
        GameManager.gm.selectedCards.AddRange(cards);
        return OuvrirPanel("Rencontre_Panel", NomsDesCartes(cards));
    }

    public IEnumerator LaunchTempleTransition()
    {
        return OuvrirPanel("Temple_Panel", null);
    }

    public IEnumerator LaunchCameraPanoramaTransition(string panorama, int niveau)
    {
        return OuvrirPanel("Panorama_Panel", panorama + " " + niveau);
    }

    #endregion
}
