/*
 * Three world types whose underlying integers are 4, 8 and 16.
 */
using UnityEngine;

namespace Photon.Pun.Demo.Procedural
{
    public enum WorldType
    {
        Flat = 4,
        Standard = 8,
        Mountain = 16       
    }
}
