/*
 * Fills one leaderboard row. Each string property writes its value straight into the matching Text
 * and cannot be read back, while Flag and Background return the Image components themselves, so
 * callers change those images directly.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the leaderboard (a prefab). The blank header and footer rows are rows too.
/// </summary>
public class UILeaderboardItem : MonoBehaviour
{
    [SerializeField]
    private Text rank;
    [SerializeField]
    private Text playerName;
    [SerializeField]
    private Text bike;
    [SerializeField]
    private Text country;
    [SerializeField]
    private Text time;
    [SerializeField]
    private Image flag;
    [SerializeField]
    private Image background;

    public string Rank
    {
        set { rank.text = value; }
    }

    public string Name
    {
        // Name writes to the playerName Text.
        set { playerName.text = value; }
    }

    public string Bike
    {
        set { bike.text = value; }
    }

    public string Country
    {
        set { country.text = value; }
    }

    public string Time
    {
        set { time.text = value; }
    }

    public Image Flag
    {
        get { return flag; }
    }

    public Image Background
    {
        get { return background; }
    }
}
