using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A track button: a lock icon while the track is locked, a tick once it has been passed. A locked
/// button still takes clicks, so the menu can answer them with the locked sound.
/// </summary>
public class UIButtonLockable : Button
{
    [SerializeField]
    private Image lockIcon;
    [SerializeField]
    private Image passedIcon;

    private bool locked;

    /// <summary>
    /// Locked and isLocked are the same flag, written and read under the two names the menu uses.
    /// </summary>
    public bool Locked
    {
        set
        {
            locked = value;
            lockIcon.enabled = value;
        }
    }

    public bool isLocked
    {
        get { return locked; }
    }

    public bool Passed
    {
        set { passedIcon.enabled = value; }
    }
}
