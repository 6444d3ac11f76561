/*
 * Level goal edited in the inspector. Which goal field is shown depends on goalType, through the
 * helper methods at the end. CompareCondition takes the goal type and values as arguments and
 * tests them against the stored goals with a different rule for each type. Timer goals are stored
 * as separate minute and second fields and combined with Utilities.TimeToFloat.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class Condition
{
    [HorizontalGroup("Title")]
    [LabelText("Type")]
    [LabelWidth(35)]
    public ConditionTypes goalType;

    [ShowIf("IsCollectableCondition"), MinValue(0)]
    [HorizontalGroup("Goal")]
    [LabelText("Goal")]
    [LabelWidth(30)]
    public int collectableGoal;

    [ShowIf("IsJumpCondition"), MinValue(0)]
    [HorizontalGroup("Goal")]
    [LabelText("Goal")]
    [LabelWidth(30)]
    public int jumpGoal;

    [ShowIf("IsTimerCondition"), MinValue(0), MaxValue(60)]
    [HorizontalGroup("Goal")]
    [LabelText("Min")]
    [LabelWidth(30)]
    public float timerMinGoal;

    [ShowIf("IsTimerCondition"), MinValue(0), MaxValue(60)]
    [HorizontalGroup("Goal")]
    [LabelText("Sec")]
    [LabelWidth(30)]
    public float timerSecGoal;

    public Condition()
    {
        goalType = ConditionTypes.Collectable;
        collectableGoal = 0;
        jumpGoal = 0;
        timerMinGoal = 0;
        timerSecGoal = 0;
    }

    /// <summary>
    /// Timer arguments are ints here but are stored in the float fields.
    /// </summary>
    public Condition(ConditionTypes goalType, int collectableGoal = 0, int jumpGoal = 0, int timerMinGoal = 0, int timerSecGoal = 0)
    {
        this.goalType = goalType;
        this.collectableGoal = collectableGoal;
        this.jumpGoal = jumpGoal;
        this.timerMinGoal = timerMinGoal;
        this.timerSecGoal = timerSecGoal;
    }

    /// <summary>
    /// The branch is chosen by the goalType argument, not the stored field. Collectable requires
    /// exact equality. Jump passes when the stored goal is at or below the given value, so a goal
    /// of 3 passes for 5. Timer passes when the stored time is strictly less than the given time.
    /// An unknown type returns false.
    /// </summary>
    public bool CompareCondition(ConditionTypes goalType, int collectableGoal = 0, int jumpGoal = 0, int timerMinGoal = 0, int timerSecGoal = 0)
    {
        bool isTrue = false;

        if (goalType == ConditionTypes.Collectable)
        {
            if(this.collectableGoal == collectableGoal)
            {
                isTrue = true;
            }
        }

        if (goalType == ConditionTypes.Jump)
        {
            if(this.jumpGoal <= jumpGoal)
            {
                isTrue = true;
            }
        }

        if (goalType == ConditionTypes.Timer)
        {
            float time = Utilities.TimeToFloat(this.timerMinGoal, this.timerSecGoal);
            float resultTime = Utilities.TimeToFloat(timerMinGoal, timerSecGoal);
            if (time < resultTime)
            {
                isTrue = true;
            }
        }

        return isTrue;
    }

    public float GetTimerGoal()
    {
        return Utilities.TimeToFloat(timerMinGoal, timerSecGoal);
    }

    #region Editor Helpers
    /// <summary>
    /// Named by string in the ShowIf attributes above, so renaming them breaks the inspector
    /// display.
    /// </summary>
    bool IsCollectableCondition()
    {
        return goalType == ConditionTypes.Collectable;
    }

    bool IsJumpCondition()
    {
        return goalType == ConditionTypes.Jump;
    }

    bool IsTimerCondition()
    {
        return goalType == ConditionTypes.Timer;
    }
    #endregion
}
