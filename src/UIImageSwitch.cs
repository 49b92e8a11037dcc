using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches an Image between two colours, e.g. the results total that lights up on progress.
/// </summary>
public class UIImageSwitch : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Color colorOn = new Color(1f, 0.8f, 0.2f);
    [SerializeField]
    private Color colorOff = new Color(1f, 1f, 1f);

    public void Set(bool on)
    {
        image.color = on ? colorOn : colorOff;
    }
}
