/*
 * Drives the start countdown. StartCountdown publishes Counting, then a chain of coroutines plays
 * a pip, waits delay seconds and repeats until _count reaches zero, then publishes Done.
 */
using UnityEngine;
using System.Collections;
using Ralleria;


namespace Ralleria.Race
{
	public class RaceCountdown : MonoBehaviour
	{
        public delegate void OnCountdownEvent(RaceCountdownActivity activity);
        public static event OnCountdownEvent OnRaceCountdown;


        [SerializeField] private AudioClip pip;
        [SerializeField] private int _count = 2;
        [SerializeField] private float delay = 1f;
        private AudioSource parentSource;

        public void StartCountdown(AudioSource source)
        {
            parentSource = source;
            PublishEvent(RaceCountdownActivity.Counting);
            StartCoroutine(DelayForNextPip(delay));
        }

        /// <summary>
        /// With _count 2 and delay 1, pips sound at 0, 1 and 2 s and Done follows at 3 s. _count is
        /// not restored, so a later countdown on the same component plays a single pip.
        /// </summary>
        private IEnumerator DelayForNextPip(float t)
        {
            if (pip)
                parentSource.PlayOneShot(pip);

            yield return new WaitForSeconds(t);

            if (_count > 0)
            {
                _count--;
                StartCoroutine(DelayForNextPip(delay));
            }
            else
                PublishEvent(RaceCountdownActivity.Done);
        }

        private void PublishEvent(RaceCountdownActivity activity)
        {
            if (OnRaceCountdown != null)
                OnRaceCountdown(activity);
        }

    }
}
