/*
 * Three control point modes with implicit integer values 0, 1 and 2.
 */
namespace Photon.Pun.Demo.SlotRacer.Utils
{
    public enum BezierControlPointMode
    {
        Free,
        Aligned,
        Mirrored
    }
}
