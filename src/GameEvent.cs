using UnityEngine.Events;

/// <summary>
/// Non-generic event without arguments, so scripts can expose it in the inspector.
/// </summary>
[System.Serializable]
public class GameEvent : UnityEvent
{ }
