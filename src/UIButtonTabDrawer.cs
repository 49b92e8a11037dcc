using UnityEngine.UI;

/// <summary>
/// The button of a tab drawer. It only remembers whether its drawer is open; the callers play the
/// drawer's animations.
/// </summary>
public class UIButtonTabDrawer : Button
{
    private bool open;

    public bool isOpen
    {
        get { return open; }
    }

    public void Open()
    {
        open = true;
    }

    public void Close()
    {
        open = false;
    }
}
