/*
 * Four world sizes whose underlying integers are 16, 32, 64 and 128.
 */
using UnityEngine;

namespace Photon.Pun.Demo.Procedural
{
    public enum WorldSize
    {
        Tiny = 16,
        Small = 32,
        Medium = 64,
        Large = 128
    }
}
