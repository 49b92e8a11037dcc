using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parent of the track's pickups: holds their shared settings and updates every registered pickup
/// once a frame.
/// </summary>
public class CollectableParent : MonoBehaviour
{
    [SerializeField] private float heightAboveGround = 1.5f;
    /// <summary>
    /// Tens of degrees per second.
    /// </summary>
    [SerializeField] private float turnSpeed = 9f;

    private List<Collectable> collectables = new List<Collectable>();

    public float HeightAboveGround
    {
        get { return heightAboveGround; }
    }
    public float TurnSpeed
    {
        get { return turnSpeed; }
    }

    public void RegisterCollectable(Collectable collectable)
    {
        if (!collectables.Contains(collectable))
            collectables.Add(collectable);
    }

    void Update()
    {
        for (int i = collectables.Count - 1; i >= 0; i--)
        {
            Collectable c = collectables[i];

            // Destroyed pickups are dropped; inactive ones wait, as their own Update would.
            if (c == null)
                collectables.RemoveAt(i);
            else if (c.enabled && c.gameObject.activeInHierarchy)
                c.ManagedUpdate();
        }
    }
}
