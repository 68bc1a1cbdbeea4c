/*
 * Animates UI transforms by scaling them between zero and one each frame, either all together or
 * one after another, while optionally moving the previously shown set the opposite way. A
 * BeginTransition overload records the items, mode and direction and starts the run. Update then
 * advances lerpTime by LerpSpeed per second and applies the scales. FinishTransition notifies the
 * UIHandler, keeps the items as the next previous set if asked, and starts the one pending
 * transition stored by AddItemsToQueue. Starting a new transition while one runs first snaps the
 * running one to its end scales.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;

public class TransitionManager : MonoBehaviour
{
    public enum TransType {Sequential, Parallel};
    public UIHandler uihandler;

    /// <summary>
    /// False from BeginTransition until FinishTransition runs; FinishTransitionInstantly does not
    /// set it back to true.
    /// </summary>
    public bool DoneTransition = true;

    /// <summary>
    /// Progress of the current step, from 0 to slightly past 1; with LerpSpeed 2 a step takes about
    /// half a second.
    /// </summary>
    private float lerpTime;
    public float LerpSpeed;

    public AnimationCurve InCurve;
    public AnimationCurve OutCurve;
    /// <summary>
    /// Curve-mapped progress: InCurve drives current items in Parallel mode, OutCurve drives
    /// previous items.
    /// </summary>
    private float inCurvePos;
    private float outCurvePos;

    /// <summary>
    /// Scaled along with LerpTransforms only in Parallel mode, and by FinishTransitionInstantly
    /// when there are current items; cleared when a transition finishes.
    /// </summary>
    public Transform ExtraLerpItem;

    public Transform[] LerpTransforms;
    /// <summary>
    /// Items shown before the current transition, moved opposite to it when HidePrevious is set.
    /// </summary>
    public Transform[] PrevLerpTransforms;

    /// <summary>
    /// Holds a single pending transition; a new AddItemsToQueue call replaces the old one, and
    /// FinishTransition starts it.
    /// </summary>
    public Transform[] QueuedTransforms;
    public Transform[] QueuedPrevLerpTransforms;
    public bool IsTransitioning;

    public bool HidePrevious;
    /// <summary>
    /// Goes true the first time a step completes, so previous items animate only during the first
    /// step, which in Sequential mode is the first item's step.
    /// </summary>
    private bool DoneHidePrev = true;
    /// <summary>
    /// When true, a finished transition's items become PrevLerpTransforms for the next one;
    /// otherwise that set is cleared.
    /// </summary>
    public bool UseLerpsAsPrevious = true;
    public bool QueueHidePrevious;
    public bool QueueUseLerpsAsPrevious = true;

    public TransType TransitionType;
    public TransType QueueTransitionType;

    [ReadOnly]
    public int SequentialPos;

    public enum InOut {In, Out};

    public InOut InOrOut;
    public InOut QueueInOrOut;
    public Vector3 FromScale;
    public Vector3 ToScale;
    [ReadOnly]
    public Vector3 usedScale;
    [ReadOnly]
    public Vector3 prevUsedScale;

    void Start() 
    {
    }

    /// <summary>
    /// Each frame while IsTransitioning, lerpTime is advanced or wrapped, then previous items are
    /// scaled, then current items. Parallel finishes on the frame after lerpTime reaches 1.
    /// Sequential instead moves to the next index, resets lerpTime to 0 and finishes after the last
    /// index, so 3 items at LerpSpeed 2 take about 1.5 seconds.
    /// </summary>
    void Update() 
    {
        if (IsTransitioning)
        {
            if (lerpTime < 1)
            {
                lerpTime += Time.deltaTime * LerpSpeed;
            }
            else
            {
                // Previous items stop animating once the first step completes.
                DoneHidePrev = true;

                if (TransitionType == TransType.Parallel)
                {
                    FinishTransition();
                    // Returning skips scaling this frame, since FinishTransition may already have
                    // started a queued transition.
                    return;
                }
                else if (TransitionType == TransType.Sequential)
                {
                    if (SequentialPos >= LerpTransforms.Length - 1)
                    {
                        FinishTransition();
                        return;
                    }
                    else if (SequentialPos < LerpTransforms.Length - 1)
                    {
                        SequentialPos++;
                        // After advancing, the rest of this frame scales the new item with
                        // lerpTime 0, which leaves it at FromScale.
                        lerpTime = 0;
                    }
                }
            }


            if (HidePrevious && !DoneHidePrev && PrevLerpTransforms != null)
            {

                //do the scale change for the prev items
                outCurvePos = OutCurve.Evaluate(lerpTime);

                // Previous items run from ToScale to FromScale, the reverse of current items: in
                // an In transition they go from 1 to 0.
                prevUsedScale.x = Mathf.Lerp(ToScale.x, FromScale.x, outCurvePos);
                prevUsedScale.y = Mathf.Lerp(ToScale.y, FromScale.y, outCurvePos);
                prevUsedScale.z = Mathf.Lerp(ToScale.z, FromScale.z, outCurvePos);

                for (int i = 0; i < PrevLerpTransforms.Length; i++)
                {
                    PrevLerpTransforms[i].localScale = prevUsedScale;
                }
            }         

            if (TransitionType == TransType.Parallel)
            {
                // InCurve reshapes the timing; with a linear 0-to-1 curve the scale simply tracks
                // lerpTime.
                inCurvePos = InCurve.Evaluate(lerpTime);
                //do the scale change for the current items
                usedScale.x = Mathf.Lerp(FromScale.x, ToScale.x, inCurvePos);
                usedScale.y = Mathf.Lerp(FromScale.y, ToScale.y, inCurvePos);
                usedScale.z = Mathf.Lerp(FromScale.z, ToScale.z, inCurvePos);

                if(ExtraLerpItem)
                {
                    ExtraLerpItem.localScale = usedScale;
                }

                for (int i = 0; i < LerpTransforms.Length; i++)
                {
                    LerpTransforms[i].localScale = usedScale;
                }
            }
            else if (TransitionType == TransType.Sequential)
            {
                //do the scale change for the current items
                usedScale.x = Mathf.Lerp(FromScale.x, ToScale.x, lerpTime);
                // Sequential mode uses lerpTime directly, without InCurve; Mathf.Lerp clamps it,
                // so an overshoot such as 1.03 still lands exactly on ToScale.
                usedScale.y = Mathf.Lerp(FromScale.y, ToScale.y, lerpTime);
                usedScale.z = Mathf.Lerp(FromScale.z, ToScale.z, lerpTime);

                // Only the item at SequentialPos changes; earlier items keep their final scale,
                // and later ones keep whatever scale they already had.
                LerpTransforms[SequentialPos].localScale = usedScale;

            }
        }
    }

    /// <summary>
    /// Every other BeginTransition ends in this overload. It snaps any running transition to its
    /// end state, stores the items and mode, and picks zero-to-one for In or one-to-zero for Out.
    /// It then resets progress and index and lets Update animate. PrevLerpTransforms is not touched
    /// here, so the previous set comes from the last FinishTransition or from AddItemToPrevLerps.
    /// LerpSpeed and ExtraLerpItem keep their earlier values.
    /// </summary>
    public void BeginTransition(Transform[] transformLerps, TransType transitionType, 
        InOut inOrOut, bool hidePrevious, bool useTransformLerpsAsPrev)
    {

        //if a transition is being done, manage that first
        if (IsTransitioning)
        {
            FinishTransitionInstantly();
        }

        //setting the current transforms
        LerpTransforms = transformLerps;

        //set the transition type
        TransitionType = transitionType;

        //set the inout
        InOrOut = inOrOut;

        //set the scale values depanding on the inorOUT
        if (InOrOut == InOut.In)
        {
            FromScale = Vector3.zero;
            ToScale = Vector3.one;
        }
        else
        {
            FromScale = Vector3.one;
            ToScale = Vector3.zero;
        }

        //setting default positions
        inCurvePos = 0;
        outCurvePos = 0;
        SequentialPos = 0;
        lerpTime = 0;

        UseLerpsAsPrevious = useTransformLerpsAsPrev;
        HidePrevious = hidePrevious;

        // Re-enables animation of previous items for this transition's first step.
        DoneHidePrev = false;
        DoneTransition = false;

        IsTransitioning = true;
    }

    /// <summary>
    /// Copies the list into a new array, so later edits to the list do not change the running
    /// transition.
    /// </summary>
    public void BeginTransition(List<Transform> transformLerps, TransType transitionType, 
        InOut inOrOut, bool hidePrevious, bool useTransformLerpsAsPrev)
    {
        //setting the new transforms (the array one finishes the running transition first)
        Transform[] newLerpTransforms = new Transform[transformLerps.Count];
        for (int i = 0; i < newLerpTransforms.Length; i++)
        {
            newLerpTransforms[i] = transformLerps[i];
        }

        //call the array one
        BeginTransition(newLerpTransforms, transitionType, inOrOut, hidePrevious, useTransformLerpsAsPrev);
    }

    #region With Speed

    /// <summary>
    /// Wraps the single item in a one-element array. Speed is set after the core call and stays in
    /// effect for later transitions that pass no speed.
    /// </summary>
    public void BeginTransition(Transform transformLerp, TransType transitionType, InOut inOrOut, bool hidePrevious, 
        bool useTransformLerpsAsPrev, float speed)
    {
        //setting the current transforms
        Transform[] singleItem = {transformLerp};

        //call the array one
        BeginTransition(singleItem, transitionType, inOrOut, hidePrevious, useTransformLerpsAsPrev);

        LerpSpeed = speed;
    }

    public void BeginTransition(Transform[] transformLerps, TransType transitionType, InOut inOrOut, bool hidePrevious, 
        bool useTransformLerpsAsPrev, float speed)
    {
        //call the array one
        BeginTransition(transformLerps, transitionType, inOrOut, hidePrevious, useTransformLerpsAsPrev);

        LerpSpeed = speed;
    }

    public void BeginTransition(List<Transform> transformLerps, TransType transitionType, 
        InOut inOrOut, bool hidePrevious, bool useTransformLerpsAsPrev, float speed)
    {
        //setting the new transforms (the array one finishes the running transition first)
        Transform[] newLerpTransforms = new Transform[transformLerps.Count];
        for (int i = 0; i < newLerpTransforms.Length; i++)
        {
            newLerpTransforms[i] = transformLerps[i];
        }

        //call the array one
        BeginTransition(newLerpTransforms, transitionType, inOrOut, hidePrevious, useTransformLerpsAsPrev);

        LerpSpeed = speed;
    }

    #endregion

    #region extra item
    // with extra item
    public void BeginTransition(Transform[] transformLerps, TransType transitionType, 
        InOut inOrOut, bool hidePrevious, bool useTransformLerpsAsPrev, Transform extraItem)
    {
        //call the array one
        BeginTransition(transformLerps, transitionType, inOrOut, hidePrevious, useTransformLerpsAsPrev);

        //setting the extra item, once the running transition is finished
        ExtraLerpItem = extraItem;
    }

    /// <summary>
    /// ExtraLerpItem is assigned after the core call because that call may first snap the running
    /// transition, which still uses the old extra item.
    /// </summary>
    public void BeginTransition(List<Transform> transformLerps, TransType transitionType, 
        InOut inOrOut, bool hidePrevious, bool useTransformLerpsAsPrev, Transform extraItem)
    {
        //setting the new transforms (the array one finishes the running transition first)
        Transform[] newLerpTransforms = new Transform[transformLerps.Count];
        for (int i = 0; i < newLerpTransforms.Length; i++)
        {
            newLerpTransforms[i] = transformLerps[i];
        }

        //call the array one
        BeginTransition(newLerpTransforms, transitionType, inOrOut, hidePrevious, useTransformLerpsAsPrev);
        ExtraLerpItem = extraItem;
    }

    /// <summary>
    /// Delegates to the extra-item array overload, then sets LerpSpeed.
    /// </summary>
    public void BeginTransition(Transform[] transformLerps, TransType transitionType, InOut inOrOut, bool hidePrevious, 
        bool useTransformLerpsAsPrev, Transform extraItem, float speed)
    {
        //call the array one
        BeginTransition(transformLerps, transitionType, inOrOut, hidePrevious, useTransformLerpsAsPrev, extraItem);

        LerpSpeed = speed;
    }

    #endregion

    /// <summary>
    /// Update runs this when the last step completes. The UIHandler is notified while
    /// LerpTransforms still holds the finished items. State is then cleared, and if a queue is set
    /// its transition starts at once, so IsTransitioning is true again on return.
    /// </summary>
    private void FinishTransition()
    {
        DoneTransition = true;
        //set the prev lerp transforms
        if (UseLerpsAsPrevious)
        {
            PrevLerpTransforms = LerpTransforms;
        }
        else PrevLerpTransforms = null;

        uihandler.TransitionFinished();

        LerpTransforms = null;
        ExtraLerpItem = null;

        IsTransitioning = false;

        //do the next queue
        if (QueuedTransforms != null && QueuedTransforms.Length > 0)
        {
            // With QueueHidePrevious, the queued previous set replaces the one just chosen from
            // UseLerpsAsPrevious.
            if (QueueHidePrevious)
            {
                PrevLerpTransforms = QueuedPrevLerpTransforms;
            }

            // IsTransitioning is already false here, so this call snaps nothing.
            BeginTransition(QueuedTransforms, QueueTransitionType, QueueInOrOut, QueueHidePrevious, QueueUseLerpsAsPrevious);

            // Cleared only after BeginTransition has read the queued arguments;
            // QueuedPrevLerpTransforms is left as it is.
            QueuedTransforms = null;
        }
    }

    /// <summary>
    /// Stores the caller's array itself rather than a copy, so changes made to it before the
    /// current transition ends carry over. The queued previous set is left as it was.
    /// </summary>
    public void AddItemsToQueue(Transform[] queueTransforms, TransType transitionType, InOut inOrOut, 
        bool hidePrevious, bool useTransformLerpsAsPrev)
    {
        QueuedTransforms = queueTransforms;
        QueueTransitionType = transitionType;
        QueueInOrOut = inOrOut;
        QueueHidePrevious = hidePrevious;
        QueueUseLerpsAsPrevious = useTransformLerpsAsPrev;
    }

    /// <summary>
    /// Copies the list into a fresh array.
    /// </summary>
    public void AddItemsToQueue(List<Transform> queueTransforms, TransType transitionType, InOut inOrOut, 
        bool hidePrevious, bool useTransformLerpsAsPrev)
    {
        QueuedTransforms = new Transform[queueTransforms.Count];

        for (int i = 0; i < QueuedTransforms.Length; i++)
        {
            QueuedTransforms[i] = queueTransforms[i];
        }

        QueueTransitionType = transitionType;
        QueueInOrOut = inOrOut;
        QueueHidePrevious = hidePrevious;
        QueueUseLerpsAsPrevious = useTransformLerpsAsPrev;
    }

    //with prev transforms
    public void AddItemsToQueue(Transform[] queueTransforms, TransType transitionType, InOut inOrOut, bool hidePrevious, 
        bool useTransformLerpsAsPrev, Transform[] queuePrevTransforms)
    {
        QueuedTransforms = queueTransforms;
        QueueTransitionType = transitionType;
        QueueInOrOut = inOrOut;
        QueueHidePrevious = hidePrevious;
        QueueUseLerpsAsPrevious = useTransformLerpsAsPrev;
        QueuedPrevLerpTransforms = queuePrevTransforms;
    }

    /// <summary>
    /// Copies both lists; the queued previous set is only used when hidePrevious is true.
    /// </summary>
    public void AddItemsToQueue(List<Transform> queueTransforms, TransType transitionType, 
        InOut inOrOut, bool hidePrevious, bool useTransformLerpsAsPrev, List<Transform> queuePrevTransforms)
    {
        QueuedTransforms = new Transform[queueTransforms.Count];

        for (int i = 0; i < QueuedTransforms.Length; i++)
        {
            QueuedTransforms[i] = queueTransforms[i];
        }

        QueueTransitionType = transitionType;
        QueueInOrOut = inOrOut;
        QueueHidePrevious = hidePrevious;
        QueueUseLerpsAsPrevious = useTransformLerpsAsPrev;

        QueuedPrevLerpTransforms = new Transform[queuePrevTransforms.Count];

        for (int i = 0; i < QueuedPrevLerpTransforms.Length; i++)
        {
            QueuedPrevLerpTransforms[i] = queuePrevTransforms[i];
        }
    }

    //queing to LERP TRANSFORMS
    public void AddItemToTransformLerps(Transform item)
    {
        // Appends the item by copying into an array one longer, so LerpTransforms must already be
        // set. During a Parallel run the item scales from the next frame; in Sequential mode it
        // extends the sequence.
        Transform[] newItems = new Transform[LerpTransforms.Length+1];

        for (int i = 0; i < newItems.Length; i++)
        {
            if(i < newItems.Length-1)
            {
                newItems[i] = LerpTransforms[i];
            }
            else
            {
                newItems[i] = item;
            }
        }

        LerpTransforms = newItems;
    }

    //queing into PREV LERPS
    public void AddItemToPrevLerps(Transform item)
    {
        // Unlike the other append methods, a null set is treated as empty here.
        if (PrevLerpTransforms == null)
            PrevLerpTransforms = new Transform[0];
        Transform[] newItems = new Transform[PrevLerpTransforms.Length+1];

        for (int i = 0; i < newItems.Length; i++)
        {
            if(i < newItems.Length-1)
            {
                newItems[i] = PrevLerpTransforms[i];
            }
            else
            {
                newItems[i] = item;
            }
        }

        PrevLerpTransforms = newItems;
    }

    //Queing into Previous Ones when using queue
    public void AddItemToQueuePrevLerps(Transform item)
    {
        // QueuedPrevLerpTransforms must already be set, for example by the AddItemsToQueue
        // overload that takes previous transforms.
        Transform[] newItems = new Transform[QueuedPrevLerpTransforms.Length+1];

        for (int i = 0; i < newItems.Length; i++)
        {
            if(i < newItems.Length-1)
            {
                newItems[i] = QueuedPrevLerpTransforms[i];
            }
            else
            {
                newItems[i] = item;
            }
        }

        QueuedPrevLerpTransforms = newItems;
    }
    //after done finish the transition between instantly:
    public void FinishTransitionInstantly()
    {

        // Snaps current items and the extra item to ToScale and, with HidePrevious, previous items
        // to FromScale. IsTransitioning, the queue and the UIHandler are left untouched, so
        // BeginTransition's reset is what actually ends the old run.
        for (int i = 0; i < LerpTransforms.Length; i++)
        {
            if(ExtraLerpItem)
            {
                ExtraLerpItem.localScale = ToScale;
            }

            LerpTransforms[i].localScale = ToScale;

        }

        if(HidePrevious && PrevLerpTransforms != null)
        {
            for (int i = 0; i < PrevLerpTransforms.Length; i++)
            {
                PrevLerpTransforms[i].localScale = FromScale;
            }
        }
    }
}
