using UnityEngine;

/// <summary>
/// Behaviour whose per-frame work is called by a manager (CollectableParent) instead of its own
/// Update.
/// </summary>
public abstract class ManagedBehaviour : MonoBehaviour
{
    public abstract void ManagedUpdate();
}
