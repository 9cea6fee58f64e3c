/*
 * Lists six surface materials, numbered zero to five in declared order.
 */
using UnityEngine;

public enum surfaceMaterial
{
    concrete,
    wood,
    grass,
    metal,
    dirt,
    water,
}
