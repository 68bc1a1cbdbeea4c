/*
 * Each frame points this object's forward along the camera's forward, or opposite it when
 * ReverseDirection is set, using the main camera if none is assigned.
 */
using UnityEngine;

public class LookAtCameraDirection : MonoBehaviour
{
    public Transform vCamera;
    public bool ReverseDirection = true;
	void Start () {
		
	}
	
	void Update () {

        if (vCamera == null)
        {
            vCamera = Camera.main.transform;
        }

        if (ReverseDirection)

            transform.forward = -vCamera.forward;
        else
            transform.forward = vCamera.forward;
    }
}
