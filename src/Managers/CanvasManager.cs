/*
 * Runs the menu UI. It shows one canvas group at a time, displays a single modal popup, and keeps
 * a highlight colour that listeners learn about through the static OnCanvasRefresh event. While a
 * popup is up, the canvas last shown through Show can't be interacted with, and HidePopup turns it
 * back on. The popup buttons call OnClick, which hides the popup, plays a sound through
 * Manager.Audio and passes true for okay or false for close to the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralleria.Defaults;


namespace Managers
{
    public class CanvasManager : MonoBehaviour
    {

        public enum Type
        {
            Message,
            Warning,
            Error
        }

        public delegate void CanvasEvent();
        /// <summary>
        /// Static, so subscribers hear refreshes from any CanvasManager; it is raised by both
        /// SetCurrentHilight overloads and by Refresh.
        /// </summary>
        public static event CanvasEvent OnCanvasRefresh;

        [SerializeField] private UICanvasSwitcher canvasPopup;

        [SerializeField] private Text popupHeader;
        [SerializeField] private Text popupMessage;
        [SerializeField] private Button buttonClose;
        [SerializeField] private Button buttonOkay;


        /// <summary>
        /// Canvas whose interaction the popup switched off, kept so HidePopup can switch it back
        /// on.
        /// </summary>
        private UICanvasSwitcher overCanvasGroup;
        private UICanvasSwitcher lastCanvasGroup;
        /// <summary>
        /// While true, later ShowPopup calls leave the visible text and colour alone, though they
        /// still replace the stored callback and the okay button setup.
        /// </summary>
        private bool isShowing;

        private System.Action<bool> callbackWhenDone;

        private Color32 currentHilight = UIColor32.Y15;

        public Color32 CurrentHilight
        {
            get { return currentHilight; }
        }

        public bool IsShowing
        {
            get { return isShowing; }
        }

        void Start()
        {
            gameObject.transform.position = new Vector3(0f, 0f, -10);

            SetCurrentHilight();
        }

        public void OnClick(Button button)
        {			
            HidePopup();

            // Cleared before the callback runs, so a popup that the callback opens keeps its own.
            System.Action<bool> callback = callbackWhenDone;
            callbackWhenDone = null;

            // Any button other than close or okay only hides the popup, and its callback is
            // dropped without being run.
            if (button == buttonClose)
            {
                Manager.Audio.PlayMenuBack();
                if (callback != null) 
                {
                    callback(false);
                }
            }
            else if (button == buttonOkay)
            {
                Manager.Audio.PlayMenuClick();
                if (callback != null) 
                {
                    callback(true);
                }
            }
	}

        public void SetCurrentHilight()
        {

            // A bike class other than Y15 or R25 keeps the previous colour, but the event is still
            // published.
            switch (Manager.Preference.Data.CurrentBikeClass)
            {
                case BikeClass.Y15:
                    currentHilight = UIColor32.Y15;
                    break;
                case BikeClass.R25:
                    currentHilight = UIColor32.R25;
                    break;
            }

            PublishEvent();

        }

        public void SetCurrentHilight(Color32 color)
        {
            currentHilight = color;
            PublishEvent();
        }

        public void Show(UICanvasSwitcher canvas)
        {
            // Hiding the previous canvas first keeps only one visible; showing the same canvas
            // again hides it and then shows it.
            if (lastCanvasGroup != null)
            {
                Hide(lastCanvasGroup);
            }

            lastCanvasGroup = canvas;
            canvas.Show();
        }

        public void Hide(UICanvasSwitcher canvas)
        {	
            // lastCanvasGroup is cleared whichever canvas is passed, so hiding some other canvas
            // also forgets the current one.
            lastCanvasGroup = null;
            canvas.Hide();
        }

        public void ShowPopup(Type t, string message)
        {
            // Plain messages offer only the close button, so okay is hidden first.
            buttonOkay.gameObject.SetActive(false);

            if (!isShowing)
            {
                isShowing = true;
                Color color;
                switch (t)
                {
                    case Type.Warning:
                        color = UIColor32.Carrot;
                        break;
                    case Type.Error:
                        color = UIColor32.Alizarin;
                        break;
                    case Type.Message:
                    default:
                        color = UIColor32.Emerald;
                        break;
                }

                // The header is the type name in capitals, so Type.Warning shows WARNING with a
                // Carrot-coloured close button.
                SetPopup(t.ToString().ToUpper(), message, color);
            }
        }

        public void ShowPopup(Type t, string message, System.Action<bool> callback)
        {
            callbackWhenDone = callback;
            buttonOkay.gameObject.SetActive(false);
            ShowPopup(t, message);
        }

        public void ShowPopup(Type t, string message, string buttonLabel, System.Action<bool> callback)
        {
            callbackWhenDone = callback;
            // This call hides okay, which is why okay is switched back on afterwards; the label
            // and colour are applied even if a popup was already up.
            ShowPopup(t, message);
            buttonOkay.gameObject.SetActive(true);
            buttonOkay.GetComponentInChildren<Text>().text = buttonLabel;
            buttonOkay.GetComponent<Image>().color = currentHilight;
        }

        public void ShowPopup(string header, string message, System.Action<bool> callback)
        {
            callbackWhenDone = callback;
            buttonOkay.gameObject.SetActive(false);

            if (!isShowing)
            {
                isShowing = true;
                SetPopup(header, message, UIColor32.Emerald);
            }
        }

        public void ShowPopup(string header, string message, string buttonLabel, System.Action<bool> callback)
        {
            callbackWhenDone = callback;
            // The okay button is set up before the isShowing check, so an already visible popup
            // gets the new label.
            buttonOkay.gameObject.SetActive(true);
            buttonOkay.GetComponentInChildren<Text>().text = buttonLabel;
            buttonOkay.GetComponent<Image>().color = currentHilight;

            if (!isShowing)
            {
                isShowing = true;
                SetPopup(header, message, UIColor32.Emerald);
            }
        }

        public void HidePopup()
        {
            if (isShowing)
            {
                if (overCanvasGroup != null)
                {
                    overCanvasGroup.Interactable = true;
                }
						
                canvasPopup.Hide();
                isShowing = false;
            }
        }

        public void Refresh()
        {
            PublishEvent();
        }

        public void LastInteractable(bool b)
        {
            // Needs a canvas shown through Show; with lastCanvasGroup null, this throws.
            lastCanvasGroup.Interactable = b;
        }

        private void SetPopup(string header, string message, Color color)
        {
            popupHeader.text = header;
            popupMessage.text = message;

            SetCloseButton(color);

            // Only a canvas shown through Show is locked; without one, the popup opens with
            // nothing disabled beneath it.
            if (lastCanvasGroup != null)
            {
                overCanvasGroup = lastCanvasGroup;
                overCanvasGroup.Interactable = false;
            }

            isShowing = true;
            canvasPopup.Show();
        }

        private void SetCloseButton(Color color)
        {
            // ColorBlock is a struct, so it is copied, edited and assigned back; the fields of
            // buttonClose.colors can't be set in place.
            var colorBlock = buttonClose.colors;
            colorBlock.normalColor = color;
            colorBlock.highlightedColor = color;
            colorBlock.disabledColor = color;
            colorBlock.pressedColor = Color.white;

            buttonClose.colors = colorBlock;
        }

        // Publish canvas event
        private void PublishEvent()
        {
            if (OnCanvasRefresh != null)
            {
                OnCanvasRefresh();
            }
        }
    }
}
