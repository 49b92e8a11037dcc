using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboard's loading panel: a line of information, shown and hidden with its GameObject.
/// </summary>
public class UILoadingIndicator : MonoBehaviour
{
    [SerializeField]
    private Text information;

    public void Information(string text)
    {
        information.text = text;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
