/*
 * Marks a child object as the attach point for one anchor value.
 */
using UnityEngine;

public class clothingAnchr : MonoBehaviour
{
    public ClothingAnchor anchor;
}
