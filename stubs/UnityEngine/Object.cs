// Stand-in for the Unity engine (not Unity's code): objects, game objects, components and behaviours,
// with only the members that the game's scripts, the start and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool detruit;
        string nomObjet = "";

        public virtual string name { get { return nomObjet; } set { nomObjet = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.detruit; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNul = !a, bNul = !b;
            if (aNul || bNul) return aNul && bNul;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object obj ? this == obj : o == null && !this; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Copier(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Copier(original, position, rotation);
        }

        static Object Copier(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a game object nor a component, such as a Material, comes
            // back as the same instance here, whereas Unity's Instantiate returns a copy.
            if (source == null) return original;
            GameObject copie = source.Cloner(null, new Dictionary<object, object>());
            copie.name = source.name + "(Clone)";
            if (position.HasValue) copie.transform.position = position.Value;
            if (rotation.HasValue) copie.transform.rotation = rotation.Value;
            if (copie.activeInHierarchy) copie.Reveiller();
            if (original is Component c) return copie.GetComponent(c.GetType());
            return copie;
        }

        public static void Destroy(Object o)
        {
            if (!o) return;
            // Destruction is immediate here and calls no OnDestroy. Unity defers it to the end of
            // the frame and calls OnDestroy.
            if (o is GameObject g) g.Detruire();
            else if (o is Component c) { c.detruit = true; c.gameObject.composants.Remove(c); Boucle.ArreterCoroutines(c); }
            else o.detruit = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> composants = new List<Component>();
        bool actif = true;
        public string tag = "Untagged";

        public GameObject(string nom)
        {
            name = nom;
            AjouterComposant(new Transform());
            Boucle.objets.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)composants[0]; } }
        public bool activeSelf { get { return actif; } }
        public bool activeInHierarchy { get { return actif && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool valeur)
        {
            bool avant = activeInHierarchy;
            actif = valeur;
            // Activation calls Awake only. Unity also calls OnEnable on activation and OnDisable
            // on deactivation, which this stub never does.
            if (!avant && activeInHierarchy) Reveiller();
        }

        internal void Reveiller()
        {
            foreach (Component c in composants.ToList())
            {
                if (c is MonoBehaviour mb && !mb.eveille && !mb.detruit) { mb.eveille = true; Boucle.Appeler(mb, "Awake"); }
            }
            foreach (Transform t in transform.enfants.ToList())
            {
                if (t.gameObject.activeSelf) t.gameObject.Reveiller();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            AjouterComposant(c);
            if (c is MonoBehaviour mb && activeInHierarchy) { mb.eveille = true; Boucle.Appeler(mb, "Awake"); }
            return c;
        }

        internal void AjouterComposant(Component c)
        {
            c.gameObjectInterne = this;
            composants.Add(c);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in composants) if (c is T t && !c.detruit) return t;
            return null;
        }

        public Component GetComponent(Type type)
        {
            return composants.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.detruit);
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            List<T> trouves = new List<T>();
            Parcourir(this, trouves, true);
            return trouves.ToArray();
        }

        static void Parcourir<T>(GameObject g, List<T> trouves, bool racine) where T : class
        {
            if (!racine && !g.activeSelf) return;
            foreach (Component c in g.composants) if (c is T t) trouves.Add(t);
            foreach (Transform enfant in g.transform.enfants) Parcourir(enfant.gameObject, trouves, false);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool trouve = false;
            foreach (Component c in composants.ToList())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Boucle.Methode(c.GetType(), methodName, value == null ? 0 : 1, value?.GetType());
                if (m == null) continue;
                trouve = true;
                object resultat = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { Convertir(value, m.GetParameters()[0].ParameterType) });
                if (resultat is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            }
            // With no receiver this stub throws MissingMethodException, while Unity by default
            // logs an error and carries on.
            if (!trouve) throw new MissingMethodException("SendMessage " + methodName + " has no receiver on " + name);
        }

        static object Convertir(object valeur, Type type)
        {
            if (valeur == null || type.IsInstanceOfType(valeur)) return valeur;
            if (valeur is string s && type.IsEnum) return Enum.Parse(type, s);
            return Convert.ChangeType(valeur, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static GameObject Find(string nom)
        {
            // Only the exact name is matched here, while Unity's GameObject.Find also accepts a
            // path of names separated by '/'.
            return Boucle.objets.FirstOrDefault(g => g && g.name == nom && g.activeInHierarchy);
        }

        internal void Detruire()
        {
            foreach (Transform t in transform.enfants.ToList()) t.gameObject.Detruire();
            detruit = true;
            foreach (Component c in composants) { c.detruit = true; Boucle.ArreterCoroutines(c); }
            if (transform.parent != null) transform.parent.enfants.Remove(transform);
            Boucle.objets.Remove(this);
        }

        // Copies the object, its children and components; references inside the copied tree point to the copies.
        internal GameObject Cloner(Transform parent, Dictionary<object, object> table)
        {
            GameObject copie = new GameObject(name) { tag = tag, actif = actif };
            table[this] = copie;
            table[transform] = copie.transform;
            copie.transform.localPosition = transform.localPosition;
            copie.transform.localRotation = transform.localRotation;
            copie.transform.localScale = transform.localScale;
            if (parent != null) { copie.transform.parentInterne = parent; parent.enfants.Add(copie.transform); }
            foreach (Component c in composants.Skip(1))
            {
                Component cc = c.Dupliquer();
                copie.AjouterComposant(cc);
                table[c] = cc;
            }
            foreach (Transform enfant in transform.enfants) enfant.gameObject.Cloner(copie.transform, table);
            if (parent == null) copie.Relier(table);
            return copie;
        }

        void Relier(Dictionary<object, object> table)
        {
            foreach (Component c in composants.Skip(1))
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o && table.TryGetValue(o, out object remplace)) f.SetValue(c, remplace);
                        else if (v is IDictionary table2 && f.FieldType.IsGenericType)
                        {
                            IDictionary nouvelle = (IDictionary)Activator.CreateInstance(f.FieldType);
                            foreach (DictionaryEntry e in table2) nouvelle[e.Key] = e.Value;
                            f.SetValue(c, nouvelle);
                        }
                        else if (v is IList liste && (f.FieldType.IsGenericType || f.FieldType.IsArray))
                        {
                            if (liste is Array tableau) { f.SetValue(c, tableau.Clone()); continue; }
                            IList nouvelle = (IList)Activator.CreateInstance(f.FieldType);
                            foreach (object e in liste) nouvelle.Add(e != null && table.TryGetValue(e, out object r) ? r : e);
                            f.SetValue(c, nouvelle);
                        }
                    }
                }
            }
            foreach (Transform enfant in transform.enfants) enfant.gameObject.Relier(table);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectInterne;

        public GameObject gameObject { get { return gameObjectInterne; } }
        public Transform transform { get { return gameObjectInterne.transform; } }
        public override string name { get { return gameObjectInterne.name; } set { gameObjectInterne.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        internal virtual Component Dupliquer()
        {
            // Every field is copied here, private and non-serialized ones included. Unity's
            // Instantiate copies through serialization, so fields it does not serialize are not
            // carried over.
            Component c = (Component)MemberwiseClone();
            c.detruit = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here enabled is a plain field, while setting it in Unity calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool eveille;
        internal bool demarre;

        internal override Component Dupliquer()
        {
            MonoBehaviour m = (MonoBehaviour)base.Dupliquer();
            m.eveille = false;
            m.demarre = false;
            return m;
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Boucle.Demarrer(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Boucle.Methode(GetType(), methodName, value == null ? 0 : 1);
            return Boucle.Demarrer(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }

        public void StopCoroutine(string methodName) { Boucle.ArreterCoroutines(this, methodName); }
        public void StopAllCoroutines() { Boucle.ArreterCoroutines(this); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentInterne;
        internal readonly List<Transform> enfants = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentInterne; } set { SetParent(value); } }
        public int childCount { get { return enfants.Count; } }
        public IEnumerator GetEnumerator() { return enfants.ToList().GetEnumerator(); }

        public Vector3 position
        {
            // World position and rotation here combine only the parents' position and rotation.
            // Unity also applies the parents' scale, so under a scaled parent the positions differ
            // from Unity's.
            get { return parentInterne == null ? localPosition : parentInterne.position + parentInterne.rotation * localPosition; }
            set { localPosition = parentInterne == null ? value : Quaternion.Inverse(parentInterne.rotation) * (value - parentInterne.position); }
        }

        public Quaternion rotation
        {
            get { return parentInterne == null ? localRotation : parentInterne.rotation * localRotation; }
            set { localRotation = parentInterne == null ? value : Quaternion.Inverse(parentInterne.rotation) * value; }
        }

        public void SetParent(Transform nouveau, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentInterne?.enfants.Remove(this);
            parentInterne = nouveau;
            nouveau?.enfants.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
            if (nouveau != null && gameObject.activeInHierarchy) gameObject.Reveiller();
        }

        public Transform Find(string chemin)
        {
            Transform t = this;
            foreach (string nom in chemin.Split('/'))
            {
                t = t.enfants.FirstOrDefault(e => e.name == nom);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string chemin) { return Find(chemin); }
    }

    /// <summary>
    /// RectTransform is a separate plain component here, not a Transform subclass as in Unity, so
    /// it is never the object's transform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }
}
