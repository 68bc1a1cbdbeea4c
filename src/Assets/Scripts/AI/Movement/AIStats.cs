/*
 * Per-AI tuning values set in the inspector and read by the movement code. For example, maxForce
 * caps summed steering and currentSpeed caps body speed.
 */
using UnityEngine;

public class AIStats : MonoBehaviour
{
    public float maxForce = 2.0f;
    public float currentSpeed = 5.0f;
    public AnimationCurve movementCurve;
    public float wanderRadius = 10.0f;
    public float rotationSpeed = 2.0f;
    public float timeToReachTargetSpeed = .5f;
    public float maxAcceleration = 2.0f;

    public float slowDownDistance = 3;
    public float jumpForce = 3;
    public float maxDstToBeAtLocation = 0.15f;

}
