/*
 * Sets Animator bools for a chicken and times the one-shot clips Stumble, Interaction and TapBod
 * with its own clock. Turning on a bool that was off starts a timer in clipEnds. Update collects
 * the timers that ran out against TimeOfDay.TotalTimeInSeconds and calls the matching ChickenAI
 * stop method. DisableAnimation drops the timer, so a clip turned off early never fires its end.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChickenAnimatorController : MonoBehaviour
{
    #region Variables
    public Animator myAnimator;

    [Tooltip("Seconds the one-shot clips play before their end event")]
    public float stumbleLength = 1.2f;
    public float interactionLength = 2.5f;
    public float tapBodLength = 1f;

    private ChickenAI myAI;

    /// <summary>
    /// The one-shot clips playing and when they end
    /// </summary>
    private Dictionary<string, float> clipEnds = new Dictionary<string, float>();
    private List<string> ended = new List<string>();

    /// <summary>
    /// Were we walking when we stumbled
    /// </summary>
    private bool stumbledWhileMoving;
    #endregion
    #region Methods
    private void Awake()
    {
        if (myAnimator == null)
        {
            myAnimator = GetComponentInChildren<Animator>();
        }
        myAI = GetComponent<ChickenAI>();
    }

    private void OnDisable()
    {
        clipEnds.Clear();
    }

    public void EnableAnimation(string name)
    {
        // Only an off-to-on change starts a timer; enabling again while on keeps the first end
        // time instead of extending it.
        bool wasOn = myAnimator.GetBool(name);
        myAnimator.SetBool(Animator.StringToHash(name), true);

        if (!wasOn)
        {
            ClipStarted(name);
        }
    }

    public void DisableAnimation(string name)
    {
        myAnimator.SetBool(Animator.StringToHash(name), false);
        clipEnds.Remove(name);
    }

    public void SetAnimatorFloat(string name, float value)
    {
        myAnimator.SetFloat(name, value);
    }

    private void ClipStarted(string name)
    {
        if (myAI == null)
        {
            return;
        }

        switch (name)
        {
            case "Stumble":
                // A kinematic rigidbody counts as standing still, so only a chicken that was
                // moving is resumed when the stumble ends.
                stumbledWhileMoving = !myAI.Movement.myRigidbody.isKinematic;
                myAI.BeginStumble();
                clipEnds[name] = TimeOfDay.TotalTimeInSeconds + stumbleLength;
                break;
            case "Interaction":
                clipEnds[name] = TimeOfDay.TotalTimeInSeconds + interactionLength;
                break;
            case "TapBod":
                clipEnds[name] = TimeOfDay.TotalTimeInSeconds + tapBodLength;
                break;
        }
    }

    private void Update()
    {
        if (clipEnds.Count == 0)
        {
            return;
        }

        // Ended keys are gathered first and removed afterwards, because removing from a Dictionary
        // while enumerating it throws.
        ended.Clear();
        foreach (KeyValuePair<string, float> clip in clipEnds)
        {
            // Example: Interaction enabled at 20 with interactionLength 2.5 ends on the first
            // Update at or after 22.5, which calls StopInteraction.
            if (TimeOfDay.TotalTimeInSeconds >= clip.Value)
            {
                ended.Add(clip.Key);
            }
        }

        for (int i = 0; i < ended.Count; i++)
        {
            clipEnds.Remove(ended[i]);
            ClipEnded(ended[i]);
        }
    }

    private void ClipEnded(string name)
    {
        switch (name)
        {
            case "Stumble":
                myAI.StopStumble();
                if (stumbledWhileMoving)
                {
                    myAI.ResumeMovement();
                }
                break;
            case "Interaction":
                myAI.StopInteraction();
                break;
            case "TapBod":
                myAI.StopTapBod();
                break;
        }
    }
    #endregion
}
