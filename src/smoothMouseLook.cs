using Photon.Pun;
using UnityEngine;

/// <summary>
/// The owner's mouse turns rotationX (left-right) or rotationY (up-down), and the transform eases
/// toward them, so anything added to them, such as recoil, moves the aim.
/// </summary>
public class smoothMouseLook : MonoBehaviour
{
    public enum RotationAxes { MouseX, MouseY }

    public RotationAxes axes = RotationAxes.MouseX;
    public float sensitivity = 2f;
    public float smoothing = 10f;

    public float rotationX;
    public float rotationY;

    void Update()
    {
        if (!GetComponentInParent<PhotonView>().IsMine)
        {
            return;
        }
        Quaternion target;
        if (axes == RotationAxes.MouseX)
        {
            rotationX += Input.GetAxis("Mouse X") * sensitivity;
            target = Quaternion.Euler(0, rotationX, 0);
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivity;
            target = Quaternion.Euler(-rotationY, 0, 0);
        }
        transform.localRotation = Quaternion.Slerp(transform.localRotation, target, Time.deltaTime * smoothing);
    }
}
