using UnityEngine;

/// <summary>
/// A module asset: the stat it changes and the value it sets while slotted.
/// </summary>
[CreateAssetMenu()]
public class Module : ScriptableObject
{
    public modEnum type;
    public float value;
}
