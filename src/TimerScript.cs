using UnityEngine;

/// <summary>
/// The turn clock of a human player: when it runs out, a traveller that has not moved yet moves as the
/// AI would move it, and once it stands on its station the turn ends as FinDuTour ends it.
/// </summary>
public class TimerScript : MonoBehaviour
{
    public static TimerScript tm;

    public bool startTurnTimer;

    private float dureeTour;
    private float tempsRestant;
    private bool enPause;
    private int stationDepart;

    void Awake()
    {
        tm = this;
    }

    void Update()
    {
        if (startTurnTimer && !enPause)
        {
            tempsRestant -= Time.deltaTime;
            PlayerClass p = UIManager.uim.currentPlayer.GetComponent<PlayerClass>();
            if (tempsRestant <= 0 && p.idStationOccupied == stationDepart)
            {
                p.iaScript.LancerTourIA();
            }
            else if (tempsRestant <= 0 && !p.isMoving)
            {
                UIManager.uim.FinDuTour();
                p.iaScript.FinDuTourIA();
            }
        }
    }

    public void SetTurnTimer(int minutes, int seconds)
    {
        dureeTour = minutes * 60 + seconds;
        tempsRestant = dureeTour;
        startTurnTimer = dureeTour > 0;
        stationDepart = UIManager.uim.currentPlayer.GetComponent<PlayerClass>().idStationOccupied;
    }

    public void ResetTurnTimer()
    {
        tempsRestant = dureeTour;
    }

    public void SetPauseTimer(bool pause)
    {
        enPause = pause;
    }
}
