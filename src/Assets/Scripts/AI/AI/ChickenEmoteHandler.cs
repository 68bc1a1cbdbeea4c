/*
 * Shows delayed emote bubbles and takes turns at a Talk animation, all timed against
 * TimeOfDay.TotalTimeInSeconds in Update. PlayEmote only queues one emote and its show time, and a
 * newer call replaces one still waiting. Update shows the emote when it is due and hides it
 * emoteTime seconds later. InitializeTalk starts a turn timer that flips the Talk animator bool
 * every talkTurnTime seconds until StopTalk or disabling.
 */
using UnityEngine;

public class ChickenEmoteHandler : MonoBehaviour
{
    #region Variables
    public ChickenAnimatorController anim;

    public bool talkInitialized;

    [Tooltip("The bubble of each EmoteType, in the enum's order")]
    public GameObject[] emotes;

    [Tooltip("Seconds an emote shows")]
    public float emoteTime = 2f;

    [Tooltip("Seconds a turn of talking or listening lasts")]
    public float talkTurnTime = 1.5f;

    // The emote waiting for its delay and the one showing
    private int waitingEmote = -1;
    private float showAt;
    private int shownEmote = -1;
    private float hideAt;

    private bool myTurnToTalk;
    private float nextTurn;
    #endregion
    #region Methods
    private void OnDisable()
    {
        // Dropping the queued emote before hiding keeps a re-enabled chicken from showing a stale
        // bubble, and clearing talkInitialized lets a later InitializeTalk run.
        waitingEmote = -1;
        HideEmote();
        talkInitialized = false;
    }

    /// <summary>
    /// Show this emote after delay seconds, it replaces the one showing
    /// </summary>
    public void PlayEmote(EmoteType type, float delay)
    {
        waitingEmote = (int)type;
        showAt = TimeOfDay.TotalTimeInSeconds + delay;
    }

    /// <summary>
    /// Start talking back and forth, the leader talks first
    /// </summary>
    public void InitializeTalk(bool leader)
    {
        // A second call while talking keeps the current turn and timer, so both partners can call
        // it without resetting the exchange.
        if (talkInitialized)
        {
            return;
        }

        talkInitialized = true;
        myTurnToTalk = leader;
        nextTurn = TimeOfDay.TotalTimeInSeconds + talkTurnTime;
        SetTalking();
    }

    public void StopTalk()
    {
        talkInitialized = false;
        myTurnToTalk = false;
        SetTalking();
    }

    private void Update()
    {
        float now = TimeOfDay.TotalTimeInSeconds;

        // Example: PlayEmote(Happy, 0.5) at time 10 shows the Happy bubble on the first frame at
        // or after 10.5, and with emoteTime 2 it hides at about 12.5.
        if (waitingEmote != -1 && now >= showAt)
        {
            ShowEmote(waitingEmote);
            waitingEmote = -1;
        }

        if (shownEmote != -1 && now >= hideAt)
        {
            HideEmote();
        }

        if (talkInitialized && now >= nextTurn)
        {
            myTurnToTalk = !myTurnToTalk;
            nextTurn = now + talkTurnTime;
            SetTalking();
        }
    }

    private void SetTalking()
    {
        if (myTurnToTalk)
        {
            anim.EnableAnimation("Talk");
        }
        else
        {
            anim.DisableAnimation("Talk");
        }
    }

    private void ShowEmote(int index)
    {
        HideEmote();

        // The index is the EmoteType value; a missing bubble is skipped, but shownEmote and hideAt
        // are still set, so the timer runs the same.
        if (emotes != null && index < emotes.Length && emotes[index] != null)
        {
            emotes[index].SetActive(true);
        }

        shownEmote = index;
        hideAt = TimeOfDay.TotalTimeInSeconds + emoteTime;
    }

    private void HideEmote()
    {
        if (shownEmote != -1 && emotes != null && shownEmote < emotes.Length && emotes[shownEmote] != null)
        {
            emotes[shownEmote].SetActive(false);
        }

        shownEmote = -1;
    }
    #endregion
}
