using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A choice in a tab drawer (a track or a bike class of the leaderboard); the selected one shows
/// the highlight image.
/// </summary>
public class UIButtonSelectable : Button
{
    [SerializeField]
    private Image selectedHighlight;

    public void Selected()
    {
        selectedHighlight.enabled = true;
    }

    public void Unselected()
    {
        selectedHighlight.enabled = false;
    }
}
