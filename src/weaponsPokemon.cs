/*
 * Component that exposes a single Transform field, w.
 */
using UnityEngine;

public class weaponsPokemon : MonoBehaviour
{
    public Transform w;
}
