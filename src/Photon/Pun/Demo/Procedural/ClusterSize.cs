/*
 * Three cluster sizes whose underlying integers are 4, 16 and 64.
 */
using UnityEngine;

namespace Photon.Pun.Demo.Procedural
{
    public enum ClusterSize
    {
        Small = 4,
        Medium = 16,
        Large = 64
    }
}
