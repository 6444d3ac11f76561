/// <summary>
/// The kinds of level goal that a Condition can hold.
/// </summary>
public enum ConditionTypes
{
    Collectable,
    Jump,
    Timer
}
