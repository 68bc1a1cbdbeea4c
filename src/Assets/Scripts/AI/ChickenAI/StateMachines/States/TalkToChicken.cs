/*
 * Pairs two chickens for a chat. The group leader waits in place while the other walks to a talk
 * spot beside it, and the talk animation starts once both stand close and the buddy's rigidbody is
 * kinematic. Only the leader times the turns, picks who reacts with which emote and ends the chat.
 * Either chicken drops back to Wander as soon as its buddy leaves this state.
 */
using UnityEngine;

public class TalkToChicken : IState
{
    #region Variables
    public static TalkToChicken instance = new TalkToChicken();

    public string NameID { get; } = "TalkToChicken";

    /// <summary>
    /// How close the two have to be to chat
    /// </summary>
    private const float talkDistance = 2f;
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        ai.ToggleTalkAnimation(false);
        ai.hasSpot = false;
        ai.HasAgreedToTalk = false;
        ai.LeaveGroup();
        ai.SetBuddy(null);
        ai.StopTargeting();
        // Puts back the arrival distance that StartState widened to 0.3.
        ai.Movement.Stats.maxDstToBeAtLocation = 0.15f;
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        ai.hasSpot = false;

        // A chicken sent here by its leader already has a buddy. One coming from elsewhere
        // searches for a buddy, and wanders if it finds none.
        if (!ai.HasBuddy())
        {
            if (!ai.FindBuddyToTalkTo())
            {
                ai.ChangeState(Wander.instance);
                return;
            }
        }
        ai.HasAgreedToTalk = true;

        // The leader pulls a free buddy into this same state, setting itself as that buddy's buddy
        // first so the buddy enters already paired.
        if (ai.MyGroup.isLeader && !ai.buddyChicken.IsBusy())
        {
            ai.buddyChicken.SetBuddy(ai);
            ai.buddyChicken.ChangeState(instance);
        }

        ai.BeginAction(null);
        ai._timeToWait = Random.Range(1.5f, 3f);
        ai.changeState = true;
        // Widens the arrival radius that AtSpot uses for as long as this state lasts.
        ai.Movement.Stats.maxDstToBeAtLocation = 0.3f;

        if (ai.MyGroup.isLeader)
        {
            // Wait here for the buddy
            ai.StopMovement();
            ai.Movement.MoveWanderTargetToLocation(ai.myTransform.position, false);
        }
        else
        {
            ai.ChooseTalkPos();
            ai.ResumeMovement();
            ai.RequestPath();
        }
    }

    public void TickState(ChickenAI ai)
    {
        // If the buddy is gone or has left this state, this chicken ends its side of the chat on
        // its next tick.
        if (ai.buddyChicken == null || ai.buddyChicken.currentState != NameID)
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        if (!ai.MyGroup.isLeader)
        {
            // The follower works out its talk spot again every tick.
            ai.ChooseTalkPos();
        }

        if (!AtSpot(ai))
        {
            ai.StopTargeting();
            ai.ResumeMovement();
            if (!ai.Movement.HasPath())
            {
                ai.RequestPath();
            }
            return;
        }

        ai.StopMovement();
        ai.TargetBuddy();

        // Both in place: start chatting
        if (!ai.IsTalking())
        {
            // Talking starts only once the buddy's rigidbody is kinematic and the two are less
            // than talkDistance (2) apart. Until then changeState stays true.
            if (ai.buddyChicken.Movement.myRigidbody.isKinematic && Vector3.Distance(ai.myTransform.position, ai.buddyChicken.myTransform.position) < talkDistance)
            {
                ai.ToggleTalkAnimation(true);
                ai.changeState = false;
            }
            return;
        }

        // From here on only the leader acts; the follower just stands and faces its buddy.
        if (!ai.MyGroup.isLeader)
        {
            return;
        }

        ai.ReachActionTarget();
        if (ai.WaitedLongEnough())
        {
            NextTurn(ai);
        }
    }

    /// <summary>
    /// At our talk spot (worked out here: the buddy may have been sent here since its movement last updated)
    /// </summary>
    private bool AtSpot(ChickenAI ai)
    {
        return Vector3.Distance(ai.myTransform.position, ai.Movement.PathTarget().position) < ai.Movement.Stats.maxDstToBeAtLocation;
    }

    /// <summary>
    /// The leader counts the turns of the chat (the emote handler swaps who talks); the one listening reacts
    /// </summary>
    private void NextTurn(ChickenAI ai)
    {
        // Each turn gets a fresh 1.5 to 3 seconds.
        ai.ResetTimer();
        ai._timeToWait = Random.Range(1.5f, 3f);

        // The leader's Talk animator flag tells which of the two speaks this turn.
        bool iSpeak = ai.MyAnim.myAnimator.GetBool("Talk");
        ChickenAI speaker = iSpeak ? ai : ai.buddyChicken;
        ChickenAI listener = iSpeak ? ai.buddyChicken : ai;

        // A roll of 0 to 4 (half of all rolls) gives the listener a happy emote, 5 to 6 gives the
        // speaker an exclaim, 7 to 8 gives the listener love, and 9 makes the listener annoyed.
        // Listener emotes start after 0.5 to 1.25 seconds.
        int reaction = Random.Range(0, 10);
        if (reaction < 5)
        {
            listener.PlayEmote(EmoteType.Happy, Random.Range(0.5f, 1.25f));
        }
        else if (reaction < 7)
        {
            speaker.PlayEmote(EmoteType.Exclaim, 0f);
        }
        else if (reaction < 9)
        {
            listener.PlayEmote(EmoteType.Love, Random.Range(0.5f, 1.25f));
        }
        else
        {
            listener.PlayEmote(EmoteType.Annoyed, Random.Range(0.5f, 1.25f));
        }

        // Some chats are short, all end after ten turns
        if (ai.DiceRoll(10))
        {
            ai.ChangeState(Wander.instance);
            return;
        }
        ai.ChangeTalk();
    }
    #endregion
}
