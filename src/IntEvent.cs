/*
 * Serializable UnityEvent with an int argument, usable in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class IntEvent : UnityEvent<int>
{ }
