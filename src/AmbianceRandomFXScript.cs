using UnityEngine;

/// <summary>
/// The random effects of an ambience; the stations and the game manager switch them with isPlaying.
/// </summary>
public class AmbianceRandomFXScript : MonoBehaviour
{
    public bool isPlaying;
}
