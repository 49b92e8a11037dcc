/*
 * Plays named Animator states to put the start-light panel in standby or start.
 */
using UnityEngine;

public class RaceLights : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    public void SetOn()
    {
        _animator.Play("PanelStartLights_standby");
    }
    public void SetOff()
    {
        _animator.Play("PanelStartLights_start");
    }
}
