/*
 * Tints the race background to match the current bike colour. It applies the tint on Start, and
 * again on each canvas refresh only when the colour differs from the one last applied.
 */
using Modules;
using UnityEngine;
using UnityEngine.UI;
using Ralleria.Defaults;

public class UIRaceBackground : MonoBehaviour
{
    [SerializeField] private RawImage background;
    private BikeColors previousBikeColor;
    private Color tintBackground;

    private void OnEnable() {
        Managers.CanvasManager.OnCanvasRefresh += OnCanvasRefresh;
    }

    private void OnDisable() {
        Managers.CanvasManager.OnCanvasRefresh -= OnCanvasRefresh;
    }

    private void Start()
    {
        // Silver is the fallback: a bike colour the switch does not match keeps the tint already
        // held.
        tintBackground = UIColor32.Y15_SilverBg;
        SetBackgroundColors();
    }

    private void OnCanvasRefresh()
    {
        // Skips the repaint when the colour is unchanged since the last application.
        if (previousBikeColor != Module.Stages.Data.CurrentBikeColor) {
            SetBackgroundColors();
        }
    }

    private void SetBackgroundColors()
    {
        switch (Module.Stages.Data.CurrentBikeColor)
		{
			case BikeColors.Y15_Silver:
                tintBackground = UIColor32.Y15_SilverBg;
				break;
			case BikeColors.Y15_Red:
                tintBackground = UIColor32.Y15_RedBg;
				break;
			case BikeColors.Y15_Black:
                tintBackground = UIColor32.Y15_BlackBg;
				break;
			case BikeColors.R25_Red:
                tintBackground = UIColor32.R25_RedBg;
				break;
			case BikeColors.R25_Blue:
                tintBackground = UIColor32.R25_BlueBg;
				break;
		}
		background.color = tintBackground;
        // Recorded after the tint is applied so that OnCanvasRefresh can compare against it.
        previousBikeColor = Module.Stages.Data.CurrentBikeColor;
    }
}
