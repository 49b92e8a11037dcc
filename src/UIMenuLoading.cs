using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading screen that starts the next scene's load and mirrors its progress on a slider.
/// </summary>
public class UIMenuLoading : MonoBehaviour
{
    [SerializeField]
    private Slider progress; // The slider itself.

    [SerializeField]
    private Image progressFill; // The background.

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

    void Start()
    {
        progressFill.color = Managers.Manager.Canvas.CurrentHilight;
        // Loading begins as soon as this screen starts.
        Managers.Manager.Scene.LoadNextScene();
    }

    void FixedUpdate()
    {
        progress.value = Managers.Manager.Scene.LoadingProgress; // Becomes the next scene once finished.
    }
}
