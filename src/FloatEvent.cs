/*
 * Serializable UnityEvent with a float argument, usable in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class FloatEvent : UnityEvent<float>
{ }
