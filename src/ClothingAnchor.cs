/*
 * Defines ten anchor values, numbered zero to nine in declared order.
 */
using UnityEngine;

public enum ClothingAnchor
{
    h,
    b,
    lLeg,
    llLeg,
    rLeg,
    rrLeg,
    l,
    ll,
    r,
    rr

}
