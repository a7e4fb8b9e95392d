using UnityEngine;

/// <summary>
/// Shared state of a pooled shot: the launcher it returns to, the weapon that fired it, and its
/// damage, flight time and age.
/// </summary>
public class Ammo : MonoBehaviour
{
    protected Transform parent;
    protected Weapon w;
    protected float damage;
    protected float duration;
    protected float lifetime;
}
