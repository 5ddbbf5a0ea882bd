/*
 * Spawns nombre copies of item at this object's position, each parented here and activated; zero
 * or negative counts spawn nothing.
 */
using UnityEngine;

/// <summary>
/// Throws coins from where it stands.
/// </summary>
public class ItemsGeneratorScript : MonoBehaviour
{
    public GameObject item;

    public void ShootItems(int nombre)
    {
        for (int i = 0; i < nombre; i++)
        {
            GameObject piece = (GameObject)Instantiate(item, transform.position, Quaternion.identity);
            piece.transform.SetParent(transform);
            piece.SetActive(true);
        }
    }
}
