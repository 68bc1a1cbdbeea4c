/*
 * Info panel behaviour that also holds a GameController reference.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InfoPanelObject : InfoPanelInterface
{
    public GameController gameController;
}
