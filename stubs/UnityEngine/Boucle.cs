// Stand-in for the Unity engine (not Unity's code): the frame loop that Unity runs, the one entry of the
// stand-in that is not Unity's API. Each frame: Awake is already done, Start before the first Update,
// Update, then the coroutines; time is simulated (1 / Application.targetFrameRate a frame, times Time.timeScale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> pile = new Stack<IEnumerator>();
        internal MonoBehaviour proprietaire;
        internal string nom;
        internal bool finie;
        internal float reprise;
        internal object attente;
    }

    public static class Boucle
    {
        internal static readonly List<GameObject> objets = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodes = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly HashSet<KeyCode> touches = new HashSet<KeyCode>();
        internal static readonly List<AsyncOperation> chargements = new List<AsyncOperation>();

        /// <summary>Errors raised by the scripts during frames, as Unity would log them.</summary>
        public static readonly List<Exception> erreurs = new List<Exception>();

        /// <summary>Called when a scene load finishes, with the scene's name: the start builds that scene.</summary>
        public static Action<string> chargeurDeScene;

        public static int coroutinesEnCours { get { return coroutines.Count(c => !c.finie); } }

        /// <summary>Forgets every object, coroutine, key and load: a fresh scene.</summary>
        public static void Reinitialiser()
        {
            foreach (GameObject g in objets.ToList()) g.detruit = true;
            objets.Clear();
            coroutines.Clear();
            touches.Clear();
            chargements.Clear();
            erreurs.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
        }

        public static void AppuyerTouche(KeyCode touche) { touches.Add(touche); }

        public static void Frame(int nombre = 1)
        {
            for (int n = 0; n < nombre; n++) UneFrame();
        }

        static void UneFrame()
        {
            Time.deltaTime = Time.timeScale / Math.Max(1, Application.targetFrameRate);
            Time.time += Time.deltaTime;
            List<Behaviour> actifs = objets.Where(g => g && g.activeInHierarchy)
                .SelectMany(g => g.composants.OfType<Behaviour>()).ToList();
            foreach (MonoBehaviour mb in actifs.OfType<MonoBehaviour>())
            {
                if (!mb.demarre && mb.enabled && mb && mb.gameObject.activeInHierarchy)
                {
                    mb.demarre = true;
                    Appeler(mb, "Start");
                }
            }
            foreach (Behaviour b in actifs)
            {
                // Only Update runs each frame here, while Unity also calls FixedUpdate and
                // LateUpdate, which this loop never invokes. Update is also sought on every
                // enabled Behaviour, not only on MonoBehaviours.
                if (b.enabled && b && b.gameObject.activeInHierarchy) Appeler(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                // A coroutine keeps running while its owner's game object is inactive, as long as
                // the owner is not destroyed. Unity stops the coroutines of a deactivated game
                // object.
                if (!c.finie && c.proprietaire && Prete(c)) Avancer(c);
            }
            coroutines.RemoveAll(c => c.finie);
            touches.Clear();
            foreach (AsyncOperation op in chargements.ToList())
            {
                // Progress grows by a fixed 0.3 a frame, so a load allowed to activate finishes on
                // its fourth frame (0.3, 0.6, 0.9, then 1.0). Unity's progress follows the real
                // load instead.
                op.progress = Math.Min(op.allowSceneActivation ? 1f : 0.9f, op.progress + 0.3f);
                if (op.progress >= 1f)
                {
                    chargements.Remove(op);
                    op.isDone = true;
                    chargeurDeScene?.Invoke(op.scene);
                }
            }
        }

        static bool Prete(Coroutine c)
        {
            switch (c.attente)
            {
                case WaitForSeconds _: return Time.time >= c.reprise - 1e-4f;
                case Coroutine autre: return autre.finie;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        /// <summary>The method of that name and parameter count, preferring one that takes the argument's type.</summary>
        internal static MethodInfo Methode(Type type, string nom, int parametres, Type argument = null)
        {
            if (!methodes.TryGetValue((type, nom + argument, parametres), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == nom && x.GetParameters().Length == parametres)
                        .OrderBy(x => argument != null && x.GetParameters()[0].ParameterType.IsAssignableFrom(argument) ? 0 : 1)
                        .FirstOrDefault();
                }
                methodes[(type, nom + argument, parametres)] = m;
            }
            return m;
        }

        internal static void Appeler(Behaviour b, string nom)
        {
            MethodInfo m = Methode(b.GetType(), nom, 0);
            if (m == null) return;
            try
            {
                object resultat = m.Invoke(b, null);
                if (resultat is IEnumerator e) ((MonoBehaviour)b).StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Signaler(ex.InnerException); }
        }

        static void Signaler(Exception ex)
        {
            erreurs.Add(ex);
            Debug.LogError(ex);
        }

        internal static Coroutine Demarrer(MonoBehaviour proprietaire, IEnumerator routine, string nom)
        {
            Coroutine c = new Coroutine { proprietaire = proprietaire, nom = nom };
            c.pile.Push(routine);
            coroutines.Add(c);
            Avancer(c);
            return c;
        }

        static void Avancer(Coroutine c)
        {
            while (c.pile.Count > 0)
            {
                IEnumerator haut = c.pile.Peek();
                bool suite;
                try { suite = haut.MoveNext(); }
                catch (Exception ex) { c.finie = true; Signaler(ex); return; }
                if (c.finie) return;
                if (!suite) { c.pile.Pop(); continue; }
                object valeur = haut.Current;
                if (valeur is IEnumerator imbrique) { c.pile.Push(imbrique); continue; }
                c.attente = valeur;
                if (valeur is WaitForSeconds w) c.reprise = Time.time + w.secondes;
                return;
            }
            c.finie = true;
        }

        internal static void ArreterCoroutines(Component proprietaire, string nom = null)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.proprietaire == (object)proprietaire && (nom == null || c.nom == nom)) c.finie = true;
            }
        }
    }
}
