using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// While playing, plays its clips on its AudioSource one after another in a shuffled order.
/// </summary>
public class ShuffleFXAmbScript : MonoBehaviour
{
    public bool isPlaying;
    public List<AudioClip> clips = new List<AudioClip>();

    private int prochain;

    void Update()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (isPlaying && clips.Count > 0 && !source.isPlaying)
        {
            if (prochain >= clips.Count)
            {
                ResetPlaylist();
            }
            source.clip = clips[prochain++];
            source.Play();
        }
    }

    public void ResetPlaylist()
    {
        clips.Shuffle();
        prochain = 0;
    }
}
