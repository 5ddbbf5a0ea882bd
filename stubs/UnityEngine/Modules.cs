// Stand-in for the Unity engine (not Unity's code): the UI, audio mixer and scene manager modules,
// keeping the state they are given.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }
    public class Image : Component { public Sprite sprite; public Color color = Color.white; }
    public class Dropdown : Component
    {
        int valeur;
        public List<string> options = new List<string>();
        /// <summary>Called with the new value when it changes (the listener the inspector wires).</summary>
        public System.Action<int> onValueChanged;

        public int value
        {
            get { return valeur; }
            set { if (valeur == value) return; valeur = value; onValueChanged?.Invoke(value); }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        internal AudioMixer mixer;
        public void TransitionTo(float timeToReach) { mixer.snapshotActif = name; }
    }

    public class AudioMixer : Object
    {
        readonly List<AudioMixerSnapshot> snapshots;
        /// <summary>The name of the snapshot last transitioned to.</summary>
        public string snapshotActif;

        public AudioMixer(params string[] noms)
        {
            snapshots = noms.Select(n => new AudioMixerSnapshot { name = n, mixer = this }).ToList();
        }

        public AudioMixerSnapshot FindSnapshot(string nom) { return snapshots.FirstOrDefault(s => s.name == nom); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            Boucle.chargements.Add(op);
            return op;
        }
    }
}
