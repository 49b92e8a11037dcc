/*
 * Plays a language-dependent logo animation on the attached Animator, with an optional thunder
 * clip, and offers a static event for when the introduction ends. The AudioSource is created in
 * Start, so StartAnimation must run after Start.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
public class BRIDENIXIntroduction : MonoBehaviour {
    public delegate void IntroductionEvent();
    public static event IntroductionEvent OnIntroductionComplete;

    private AudioSource introduction;
    [SerializeField] private AudioClip thunder;

    void Start() {
        // The source is added at runtime, so if StartAnimation runs before Start and a thunder
        // clip is set, introduction is still null.
        introduction = gameObject.AddComponent<AudioSource>();
        introduction.volume = 0.8f;
    }

    public void StartAnimation() {
        Managers.Manager.Debug.Display("Starting the logo animation", Extensions.MessageType.Message);

        // Every language other than English gets the Bahasa clip.
        if(Managers.Manager.Language.CurrentLanguage == Ralleria.Defaults.Vernacular.English) {
            gameObject.GetComponent<Animator>().Play("IntroductionEnglish");
        }
        else {
            gameObject.GetComponent<Animator>().Play("IntroductionBahasa");
        }

        if(thunder) {
            introduction.PlayOneShot(thunder); 
        }
    }

    private void PublishEvent() {
        if(OnIntroductionComplete != null) {
            OnIntroductionComplete();
        }
    }
}
