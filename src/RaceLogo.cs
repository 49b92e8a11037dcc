/*
 * Tracks a row of logo letters: Start dims each letter and hides its outline, SetLogo lights one
 * by index, and IsComplete and Collected read the per-letter flags.
 */
using UnityEngine;
using UnityEngine.UI;


public class RaceLogo : MonoBehaviour
{
    [SerializeField] private Text[] logo;

    /// <summary>
    /// One flag per logo letter, allocated with six slots and indexed the same way as logo.
    /// </summary>
    private bool[] letters;

    private Color32 outlineOff = new Color32(255, 255, 255, 0);
    private Color32 outlineOn = new Color32(255, 255, 255, 255);
    private Color32 textOff = new Color32(255, 255, 255, 128);
    private Color32 textOn = new Color32(255, 0, 0, 255);

    void Start()
    {
        letters = new bool[6];

        for (int i = 0; i < logo.Length; i++)
        {
            logo[i].GetComponent<Text>().color = textOff;
            logo[i].GetComponent<Outline>().effectColor = outlineOff;
            letters[i] = false;
        }
    }

    /// <summary>
    /// Lights the letter red with an opaque outline; setting an index that is already lit just
    /// repeats the same colours and flag.
    /// </summary>
    public void SetLogo(int index)
    {
        logo[index].GetComponent<Text>().color = textOn;
        logo[index].GetComponent<Outline>().effectColor = outlineOn;
        letters[index] = true;
    }

    public bool IsComplete()
    {
        for (int i = 0; i < logo.Length; i++)
        {
            if (!letters[i])
                return false;
        }
        return true;
    }

    public int Collected()
    {
        int count = 0;

        for (int i = 0; i < logo.Length; i++)
        {
            if (letters[i])
                count++;
        }

        return count;
    }
}
