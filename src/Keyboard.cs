using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen keyboard of the team room. Init starts an entry; the key buttons call OnKey with
/// their character (or " " for space), Backspace, Submit and Cancel. The owner shows and hides the
/// keyboard's canvas around an entry (UISubMenuTeam does it in its callbacks), so this object stays
/// active and is found again by GetComponentInChildren.
/// </summary>
public class Keyboard : MonoBehaviour
{
    [SerializeField]
    private Text display;

    private string original;
    private string text;
    private KeyboardInput mode;
    private int maxLength;
    private Action<bool, string> onDone;
    private Func<string, int> onValidate;

    /// <summary>
    /// onValidate may be null; otherwise it answers how many entries a would-be text matches, and
    /// a key that would give 0 matches is refused.
    /// </summary>
    public void Init(string text, KeyboardInput mode, int maxLength, Action<bool, string> onDone, Func<string, int> onValidate)
    {
        this.original = text;
        this.text = text;
        this.mode = mode;
        this.maxLength = maxLength;
        this.onDone = onDone;
        this.onValidate = onValidate;
        display.text = text;
    }

    /// <summary>
    /// Types each character of keys in turn: one a key button, or a word from the host.
    /// </summary>
    public void OnKey(string keys)
    {
        foreach (char key in keys)
        {
            if (text.Length >= maxLength || !Allowed(key))
            {
                continue;
            }
            string next = text + key;
            if (onValidate != null && onValidate(next) == 0)
            {
                continue;
            }
            text = next;
        }
        display.text = text;
    }

    public void Backspace()
    {
        if (text.Length > 0)
        {
            text = text.Substring(0, text.Length - 1);
            display.text = text;
        }
    }

    public void Submit()
    {
        onDone(true, text);
    }

    /// <summary>
    /// Gives back the text the entry started with.
    /// </summary>
    public void Cancel()
    {
        onDone(false, original);
    }

    private bool Allowed(char key)
    {
        if (mode == KeyboardInput.Numeric)
        {
            return key >= '0' && key <= '9';
        }
        return char.IsLetterOrDigit(key) || key == ' ';
    }
}
