/*
 * Shows and hides a UI panel by moving its RectTransform between the local origin and a serialized
 * offscreen position, and by toggling the CanvasGroup input flags; it can also hide after a delay.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public class UICanvasSwitcher : MonoBehaviour {

    [SerializeField] private bool _startHidden;
    /// <summary>
    /// Local position used while hidden. Hide does not change alpha, so this offset is what moves
    /// the panel out of view.
    /// </summary>
    [SerializeField] private Vector3 _offscreen;

    private RectTransform _thisPanel;
    private CanvasGroup _canvasGroup;

    // Properties

    public bool Interactable
    {
        get { return _canvasGroup.interactable; }
        set { _canvasGroup.interactable = value; }
    }

    void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        _thisPanel = gameObject.GetComponent<RectTransform>();

        // Both components are cached first because Hide uses them.
        if (_startHidden) Hide();
    }

    public void Show ()
    {
        _canvasGroup.alpha = 1;
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
        _thisPanel.localPosition = Vector3.zero;
    }

    public void Hide()
    {
        _thisPanel.localPosition = _offscreen;
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
    }

    public void Hide(float delay)
    {
        // A Show call during the wait is undone when the coroutine fires, since nothing cancels
        // it.
        StartCoroutine(Delay(delay));
    }

    IEnumerator Delay(float t)
    {
        yield return new WaitForSeconds(t);
        Hide();
    }
}
