// Stand-in for the achievements service (a plain stand-in, not the service): it keeps the
// achievements it was asked to unlock and sends nothing anywhere.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayFonctionnalitesScript : MonoBehaviour
{
    public static GooglePlayFonctionnalitesScript gpf;

    public readonly List<string> succesDebloques = new List<string>();

    void Awake()
    {
        gpf = this;
    }

    public void UpdateTravelerAchievement()
    {
        succesDebloques.Add("Traveler");
    }

    public void UpdateAventurierAchievement()
    {
        succesDebloques.Add("Aventurier");
    }
}
