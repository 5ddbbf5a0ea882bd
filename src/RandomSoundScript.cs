using UnityEngine;

/// <summary>
/// Plays one of its clips at random.
/// </summary>
public class RandomSoundScript : MonoBehaviour
{
    public AudioClip[] clips = new AudioClip[0];

    public void PlaySound()
    {
        if (clips.Length > 0)
        {
            GetComponent<AudioSource>().PlayOneShot(clips[Random.Range(0, clips.Length)], 1.0f);
        }
    }
}
