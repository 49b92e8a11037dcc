using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item inside a tab drawer (a bike or a gear set). The callers colour its Image by the lock
/// flag; the selected item shows the highlight image.
/// </summary>
public class UIButtonTabDrawerItem : Button
{
    [SerializeField]
    private Image selectedHighlight;

    private bool locked;

    /// <summary>
    /// Locked and isLocked are the same flag, written and read under the two names the menus use.
    /// </summary>
    public bool Locked
    {
        set { locked = value; }
    }

    public bool isLocked
    {
        get { return locked; }
    }

    public void Selected()
    {
        selectedHighlight.enabled = true;
    }

    public void Unselected()
    {
        selectedHighlight.enabled = false;
    }
}
