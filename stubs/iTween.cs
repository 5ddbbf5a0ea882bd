// Stand-in for the iTween library (a small replacement written from its callers, not its code):
// Hash, RotateTo (turns the object to "rotation" over "time" seconds, frame by frame) and StopByName.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    string nomTween;
    Quaternion depart;
    Quaternion arrivee;
    float duree;
    float ecoule;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.nomTween = args.ContainsKey("name") ? (string)args["name"] : null;
        tween.depart = target.transform.rotation;
        tween.arrivee = Quaternion.Euler((Vector3)args["rotation"]);
        tween.duree = args.ContainsKey("time") ? (float)args["time"] : 1f;
    }

    public static void StopByName(string name)
    {
        foreach (GameObject g in Boucle.objets.ToArray())
        {
            iTween tween = g.GetComponent<iTween>();
            if (tween && tween.nomTween == name)
            {
                Destroy(tween);
            }
        }
    }

    void Update()
    {
        ecoule += Time.deltaTime;
        transform.rotation = Quaternion.Lerp(depart, arrivee, duree <= 0 ? 1 : ecoule / duree);
        if (ecoule >= duree)
        {
            Destroy(this);
        }
    }
}
