/*
 * Serializable snapshot of a mission's ID and progress flags.
 */
using UnityEngine;
using System.Xml.Serialization;
using Sirenix.OdinInspector;

[System.Serializable]
public class MissionSave
{
    public int ID;
    public bool Unlocked;
    public bool Ready;
    public bool Completed;
}
