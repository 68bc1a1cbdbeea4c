/*
 * Has two chickens play chess at one building. The pair's leader picks the Chess building, passes
 * it to the buddy with SetTeamBuilding and switches the buddy into this state, while the
 * non-leader takes the building from toGoTo. Each chicken walks to its point, starts perching and
 * swaps CurrentInteractionPoint for the point on that transform's parent. Once both perch, the
 * leader plays a turn each time its 3 to 4.5 wait ends, then calls ChangeLeader with the buddy's
 * group. Either chicken returns to Wander once its buddy leaves this state.
 */
using UnityEngine;

public class Chess : IState
{
    #region Variables
    public static Chess instance = new Chess();

    public string NameID { get; } = "Chess";
    #endregion
    #region Methods

    public void EndState(ChickenAI ai)
    {
        // Reparents the chicken under the AI manager transform, ends perching and unregisters it
        // from its helper.
        ai.myTransform.parent = AIManager.AIManagerTransform();
        ai.HasAgreedToTalk = false;
        ai.buddyChicken = null;
        ai.DisableAnimation("IsFlapping");
        ai.MyAnim.DisableAnimation("Talk");
        ai.DeRegisterAIToHelper();
        ai.StopPeck();
        ai.EndPerch();
    }

    public void OnTrigger(ChickenAI ai, Collider other, bool enter)
    {

    }

    public void StartState(ChickenAI ai)
    {
        if (!ai.HasBuddy())
        {
            if (!ai.FindBuddyToTalkTo())
            {
                ai.ChangeState(Wander.instance);
                return;
            }
            ai.HasAgreedToTalk = true;
        }

        BuildingInScene building = null;

        // The leader chooses the building and hands it to the buddy before switching the buddy's
        // state; the non-leader branch reads toGoTo.
        if (ai.MyGroup.isLeader)
        {
            building = ai.GetBuilding(AIInteractionEnum.Chess);
            ai.buddyChicken.SetTeamBuilding(building);
            ai.buddyChicken.ChangeState(instance);
        }

        else
        {
            building = ai.toGoTo;
        }

        if (!ai.BeginAction(building))
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
        ai.RequestPath();
        ai.ResumeMovement();

        // The float Random.Range gives a wait between 3 and 4.5.
        ai._timeToWait = Random.Range(3f, 4.5f);
        ai.NewChess();

        ai.changeState = true;
    }

    public void TickState(ChickenAI ai)
    {
        //A seated chicken stays put; a late one asks again for the path it lost
        if (ai.isPerching)
            ai.StopMovement();
        else
        {
            ai.Movement.MoveWanderTargetToLocation(ai.GetPointPosition(), false);
            if (!ai.Movement.HasPath())
                ai.RequestPath();
        }

        // The null-conditional turns a missing buddy into null, which never equals NameID, so the
        // chicken returns to Wander.
        if (ai.buddyChicken?.currentState != NameID)
        {
            ai.ChangeState(Wander.instance);
            return;
        }

        if (ai.AtWantedLocation() && ai.isPerching)
        {
            ai.TargetBuddy();
            if (ai.ReachActionTarget())
            {
                ai.DisableAnimation("IsFlapping");
                ai.StopMovement();
            }
        }

        if (ai.AtWantedLocation() && !ai.isPerching)
        {
            // The comparison is false when CurrentInteractionPoint is null, so both a null point
            // and one already moving back lead to Wander.
            if (ai.CurrentInteractionPoint?.movingBack == false)
            {
                ai.BeginPerch();
                // From here on CurrentInteractionPoint is the AIInteractionPoint on the parent
                // transform of the point that was reached.
                ai.CurrentInteractionPoint = ai.CurrentInteractionPoint.myTransform.parent.GetComponent<AIInteractionPoint>();
            }
            else
            {
                ai.ChangeState(Wander.instance);
                return;
            }
        
            if(ai.buddyChicken.AtWantedLocation())
            {
                ai.changeState = false;
            }
        }


        if (ai.isPerching && ai.buddyChicken.isPerching)
        {
            if (ai.MyGroup.isLeader && ai.WaitedLongEnough() )
            {
                // The game ends on a DiceRoll(30) once chessCount exceeds 5, or whenever
                // ForceStopChess returns true.
                if((ai.DiceRoll(30) && ai.chessCount > 5) || ai.ForceStopChess())
                {
                    ai.buddyChicken.EndPerch();
                    ai.EndPerch();
                    return;
                }
                ai.Peck();
                ai.PlayEmote(EmoteType.Exclaim, 0f);
                // The int Random.Range gives 0 to 4: 0 or 1 plays Annoyed (2 in 5), and 2 to 4
                // plays Happy.
                int oneIsAnAngryChicken = Random.Range(0,5);
                if(oneIsAnAngryChicken < 2)
                {
                    ai.buddyChicken.PlayEmote(EmoteType.Annoyed, Random.Range(0, 1.25f));
                }
                else if(oneIsAnAngryChicken < 6)
                {
                    ai.buddyChicken.PlayEmote(EmoteType.Happy, Random.Range(0, 1.25f));
                }
                else
                {
                    ai.buddyChicken.PlayEmote(EmoteType.Swears, Random.Range(0, 1.25f));
                }

                GroupManagement.ChangeLeader(ai.MyGroup.ThisAIsGroup(), ai.buddyChicken.MyGroup);

                ai.NewChessTurn();
                ai.buddyChicken.NewChessTurn();

                // Both chickens begin the action again at the leader's toGoTo, and the timer
                // restarts for the next turn.
                ai.BeginAction(ai.toGoTo);
                ai.buddyChicken.BeginAction(ai.toGoTo);
                ai._timeToWait = Random.Range(3f, 4.5f);
                
            }

            // Only the non-leader plays the talk animation.
            if (!ai.MyGroup.isLeader)
            {
                ai.MyAnim.EnableAnimation("Talk");
            }
            else
            {
                ai.MyAnim.DisableAnimation("Talk");
            }
        }
        
    }
    #endregion
}
