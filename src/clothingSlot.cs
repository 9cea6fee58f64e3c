/*
 * Lists four clothing slots, numbered zero to three in declared order.
 */
using UnityEngine;

public enum clothingSlot
{
    head,
    body,
    pants,
    boots
}
