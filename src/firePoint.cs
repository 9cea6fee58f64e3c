using UnityEngine;

/// <summary>
/// Marks the muzzle of a weapon model, where playerWeapon spawns projectiles.
/// </summary>
public class firePoint : MonoBehaviour
{
}
