/*
 * An empty marker component; the example player's muzzle object carries one.
 */
using UnityEngine;

public class firePoint : MonoBehaviour
{
}
