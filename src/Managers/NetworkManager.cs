/*
 * Checks once, at Start, whether a web request to the configured url succeeds, and records the
 * result in WasConnected, which reads false until the request finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Managers
{
    public class NetworkManager : MonoBehaviour
    {

        private bool wasConnected;
        [SerializeField]
        private string url = "http://www.google.com";

        public bool WasConnected
        {
            get { return wasConnected; }
        }

        void Start()
        {
            StartCoroutine(CheckConnection());
        }


        IEnumerator CheckConnection()
        {
            var www = new WWW(url);
            // Yielding the WWW resumes this coroutine once the request is done.
            yield return www;

            // Any non-empty error, whatever its cause, counts as no connection.
            if (!string.IsNullOrEmpty(www.error))
            {
                Manager.Debug.Display("Connection error - {0}", www.error);
                wasConnected = false;
            }
            else
            {
                Manager.Debug.Display("Internet connection was available - ");
                wasConnected = true;
            }
        }

    }
}
