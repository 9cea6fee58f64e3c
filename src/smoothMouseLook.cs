using Photon.Pun;
using UnityEngine;

/// <summary>
/// The owner's mouse turns rotationX (left-right) or rotationY (up-down); the transform eases toward them.
/// </summary>
public class smoothMouseLook : MonoBehaviour
{
    public enum RotationAxes { MouseX, MouseY }

    public RotationAxes axes;
    public float sensitivity = 2f, smoothing = 10f;
    public float rotationX;
    public float rotationY;

    void Update()
    {
        if (!GetComponentInParent<PhotonView>().IsMine)
        {
            return;
        }
        if (axes == RotationAxes.MouseX)
            rotationX += Input.GetAxis("Mouse X") * sensitivity;
        else
            rotationY += Input.GetAxis("Mouse Y") * sensitivity;
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(-rotationY, rotationX, 0), Time.deltaTime * smoothing);
    }
}
