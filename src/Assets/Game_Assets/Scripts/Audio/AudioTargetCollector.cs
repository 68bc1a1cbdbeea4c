/*
 * Adds each transform that enters this trigger to AudioManager.ChookTransforms and removes it on
 * exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioTargetCollector : MonoBehaviour
{
    public AudioManager audioManager;

    public void OnTriggerEnter(Collider other)
    {
        audioManager.ChookTransforms.Add(other.transform);
    }

    public void OnTriggerExit(Collider other)
    {
        audioManager.ChookTransforms.Remove(other.transform);
    }
}
