/*
 * Holds an inspector-assigned array of ChickenAction entries for this GameObject.
 */
using UnityEngine;

public class Actions : MonoBehaviour
{
    [SerializeField]
    public ChickenAction[] myActions;
}
