/*
 * Shows one mission's name, reward text and progress as current over needed, and forwards
 * completion to MissionsHandler with its assigned mission ID.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class MissionUI : MonoBehaviour
{ 
    public int AssignedMissionID;
    public MissionsHandler missionsHandler;
    public TextMeshProUGUI idUI;
    public TextMeshProUGUI nameUI;
    public TextMeshProUGUI rewardUI;
    public TextMeshProUGUI progressUI;
    
    public Image backgroundImage;

    public Image progressBar;
    public GameObject progressBarHolder;

    public GameObject completeButton;
    public GameObject completeImage;

    
    public void AssignUIText(Mission mission)
    {
        nameUI.text = mission.Name;
        rewardUI.text = mission.Rewards.RewardDescription;
        // Needed amounts of 1000 or more get a space after the slash, for example 250/ 1000
        // against 5/10.
        if (mission.Requirements.NeededAmount < 1000)
        {
            progressUI.text = string.Format("{0}/{1}", mission.Requirements.CurrentProgress, mission.Requirements.NeededAmount);
        }
        else
        {
            progressUI.text = string.Format("{0}/ {1}", mission.Requirements.CurrentProgress, mission.Requirements.NeededAmount);
        }
    }

    public void CompleteMission()
    {
        // AssignedMissionID must be set beforehand; nothing in this class sets it.
        missionsHandler.CompleteMission(AssignedMissionID);
    }
}
