/*
 * Runs a night-time fox event. Starting succeeds only at night while chickens are on the farm; it
 * then switches on the scene's fox, tracks it and sends it toward the gate. Each tick, once
 * DisableFox has removed every tracked fox, the event ends. ChickenSelected sends a chicken
 * running to the coop, and FoxSelected sends the fox off the farm.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoxAttack : ChickenEventBase
{
    public static FoxAttack instance = new FoxAttack();
    private List<FoxScript> activeFoxes = new List<FoxScript>();

    public FoxAttack() : base()
    {
        nameID = "Fox Attack";
    }

    protected override bool CanAIRegister(ChickenAI ai)
    {
        return true;
    }

    protected override bool IsEveryOneReady()
    {
        return true;
    }

    protected override bool StartEvent()
    {
        // Refuses to start during the day or with no chickens on the farm, and leaves the event
        // marked inactive.
        if (!GlobalEventManager.instance.isNight || AIManager.activeOnFarm.Count <= 0)
        {
            isActive = false;
            return false;
        }
        GlobalEventManager.instance.foxInScene.SetActive(true);
        // Tracking the fox lets TickEvent end the event once DisableFox removes it.
        this.activeFoxes.Add(GlobalEventManager.instance.foxInScene.GetComponent<FoxScript>());
        GlobalEventManager.instance.foxInScene.GetComponent<FoxScript>().BeginMoveToGate();
        isActive = true;
        return true;
    }

    public void DisableFox(FoxScript fox)
    {
        if (this.activeFoxes.Contains(fox))
        {
            this.activeFoxes.Remove(fox);
        }
    }

    public override void TickEvent()
    {
        // With no tracked foxes left the event ends, but base.TickEvent still runs on that same
        // tick.
        if (this.activeFoxes.Count <= 0)
        {
            EndEvent();
        }
        base.TickEvent();
    }

    protected override void FinishEvent()
    {
        base.FinishEvent();
    }

    public void ChickenSelected(ChickenAI ai)
    {
        ai.ChangeState(RunToCoop.runToCoop);   
    }

    public void FoxSelected(FoxScript ai)
    {
        ai.ExitFarm();
    }
}
