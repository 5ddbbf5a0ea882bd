using UnityEngine;

/// <summary>
/// The turn clock of a human player: when it runs out, the turn ends as FinDuTour ends it.
/// </summary>
public class TimerScript : MonoBehaviour
{
    public static TimerScript tm;

    public bool startTurnTimer;

    private float dureeTour;
    private float tempsRestant;
    private bool enPause;

    void Awake()
    {
        tm = this;
    }

    void Update()
    {
        if (startTurnTimer && !enPause)
        {
            tempsRestant -= Time.deltaTime;
            if (tempsRestant <= 0)
            {
                UIManager.uim.FinDuTour();
            }
        }
    }

    public void SetTurnTimer(int minutes, int seconds)
    {
        dureeTour = minutes * 60 + seconds;
        tempsRestant = dureeTour;
        startTurnTimer = dureeTour > 0;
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
