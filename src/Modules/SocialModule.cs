/*
 * Runs the social and sharing buttons. Each public Open method fills in the popup header, message
 * and button text for its activity, shows the popup, and acts only if the player accepts.
 * Accepting either opens a page, using the installed app for the fan page when Start found its
 * package, or starts a coroutine. That coroutine encodes a bundled promo image to JPEG, saves it
 * to persistent storage and passes it to an Android share chooser together with a store link and a
 * subject. All popups share the three window fields, and each popup rewrites them before it shows.
 */
using Managers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Modules
{
    public class SocialModule : MonoBehaviour
    {
        #region Data Members

        /// <summary>
        /// Shared popup texts that RefreshLanguage rewrites before each popup.
        /// </summary>
        string _windowHeader = string.Empty;
        string _windowMessage = string.Empty;
        string _windowButton = string.Empty;

        /// <summary>
        /// Stays false in the editor, where the package check is skipped, so the web page is used
        /// there.
        /// </summary>
        bool _facebookAppInstalled = false;

        #endregion

        #region Methods

        void Start()
        {
            // The package lookup uses Android Java calls, so it runs only outside the editor.
            if (!Application.isEditor)
                _facebookAppInstalled = checkPackageAppIsPresent("com.facebook.katana");
        }

        /// <summary>
        /// Button Action for opening Project Ralleria facebook page
        /// </summary>
        public void OpenRalleriaFansPage()
        {
            Manager.Debug.Display("Open Ralleria Fans Page on Facebook", Extensions.MessageType.Debug);

            RefreshLanguage(SocialActivity.Facebook);
            Manager.Canvas.ShowPopup(_windowHeader, _windowMessage, _windowButton, OnSocialFans);
        }

        /// <summary>
        /// Button Action for sharing the game
        /// </summary>
        public void OpenShareBrowser()
        {
            Manager.Debug.Display("Share via connections", Extensions.MessageType.Debug);

            RefreshLanguage(SocialActivity.Share);
            Manager.Canvas.ShowPopup(_windowHeader, _windowMessage, _windowButton, OnSocialShare);
        }

        /// <summary>
        /// Openning Browser to Project Ralleria Website
        /// </summary>
        public void OpenRalleriaWebsite()
        {
            Manager.Debug.Display("Open the Ralleria website", Extensions.MessageType.Debug);

            RefreshLanguage(SocialActivity.Ralleria);
            Manager.Canvas.ShowPopup(_windowHeader, _windowMessage, _windowButton, OnSocialRalleria);
        }

        /// <summary>
        /// Open via connections
        /// </summary>
        public void OpenShareWinner(string message)
        {
            Manager.Debug.Display("Open via connections", Extensions.MessageType.Debug);

            RefreshLanguage(SocialActivity.WinnerMessage);
            // For WinnerMessage, RefreshLanguage sets only the header and button, so the caller's
            // message must be assigned after that call.
            _windowMessage = message;
            Manager.Canvas.ShowPopup(_windowHeader, _windowMessage, _windowButton, OnSocialShareWinner);
        }

        /// <summary>
        /// Open Beta Google Group
        /// </summary>
        public void OpenBetaGroup()
        {
            Manager.Debug.Display("Open the beta group", Extensions.MessageType.Debug);

            RefreshLanguage(SocialActivity.BetaGroup);
            Manager.Canvas.ShowPopup(_windowHeader, _windowMessage, _windowButton, OnSocialBeta);
        }

        #region Utility

        /// <summary>
        /// Update language when calling Manager
        /// </summary>
        /// <param name="activity">Social Activity</param>
        private void RefreshLanguage(SocialActivity activity)
        {
            // Each activity chooses its localization keys. WinnerMessage leaves the message to the
            // caller, and an unlisted activity keeps the previous header and message.
            switch (activity)
            {
                case SocialActivity.Facebook:
                    {
                        _windowHeader = Manager.Language.GetString("messagePopupFacebookHeader");
                        _windowMessage = Manager.Language.GetString("messagePopupFacebook");
                    }
                    break;

                case SocialActivity.Share:
                    {
                        _windowHeader = Manager.Language.GetString("messagePopupShareHeader");
                        _windowMessage = Manager.Language.GetString("messagePopupShare");
                    }
                    break;

                case SocialActivity.Ralleria:
                    {
                        _windowHeader = Manager.Language.GetString("messagePopupSpecificationHeader");
                        _windowMessage = Manager.Language.GetString("messagePopupSpecification");
                    }
                    break;

                case SocialActivity.BetaGroup:
                    {
                        _windowHeader = Manager.Language.GetString("messagePopupBetaHeader");
                        _windowMessage = Manager.Language.GetString("messagePopupBeta");
                    }
                    break;

                case SocialActivity.WinnerMessage:
                    {
                        _windowHeader = Manager.Language.GetString("messagePopupShareHeader");
                    }
                    break;

                default:
                    break;
            }

            // Every activity uses the same confirm label.
            _windowButton = Manager.Language.GetString("buttonOkay");
        }

        /// <summary>
        /// Start App Share
        /// </summary>
        /// <param name="accept">confirmation</param>
        void OnSocialShare(bool accept)
        {
            if (accept)
                StartCoroutine(ShareLink());
        }

        /// <summary>
        /// Open Facebook Fans page
        /// </summary>
        /// <param name="accept">Confirmation</param>
        void OnSocialFans(bool accept)
        {
            if (accept)
                OpenFacebookPage();
        }

        /// <summary>
        /// Open YM website
        /// </summary>
        /// <param name="accept">Confirmation</param>
        void OnSocialRalleria(bool accept)
        {
            if (accept)
                OpenBRIDENIXWebsite();
        }

        /// <summary>
        /// Open Invite Share
        /// </summary>
        void OnSocialShareWinner(bool accept)
        {
            // Shares the same fixed image, link and subject as OnSocialShare, not the winner
            // message shown in the popup.
            if (accept)
                StartCoroutine(ShareLink());
        }

        /// <summary>
        /// Open Beta Group
        /// </summary>
        void OnSocialBeta(bool accept)
        {
            if (accept)
                OpenGoogleGroup();
        }

        /// <summary>
        /// Open Facebook Page
        /// </summary>
        void OpenFacebookPage()
        {
            // The app link opens the page in the installed app when one was found; otherwise the
            // web page opens in the browser.
            if (_facebookAppInstalled)
                Application.OpenURL("fb://page/100000000000001");
            else
                Application.OpenURL("https://www.facebook.com/pages/Example-Fans/100000000000001");
        }

        /// <summary>
        /// Open YM website
        /// </summary>
        void OpenBRIDENIXWebsite()
        {
            Application.OpenURL("http://www.motor-dealer.example/");
        }

        /// <summary>
        /// Open Google Beta Group page
        /// </summary>
        void OpenGoogleGroup()
        {
            Application.OpenURL("https://plus.google.com/u/0/communities/100000000000000000002");
        }

        IEnumerator ShareLink()
        {
            string _promoImage = "Splash13Promo600";
            string _promoImageFilename = "TornadoRun2";

            string _appName = "Check out Tornado Run 2 - \"Racers Of The Storm\"";
            string _appMessage = "https://play.google.com/store/apps/details?id=com.example.tornadorun2";

            // Loads the promo texture by name from the Social subfolder of a Resources folder.
            Texture2D promoTexture = (Texture2D)Resources.Load("Social/" + _promoImage, typeof(Texture2D));

            // Quality 85 on the encoder's scale. The loop below yields one frame at a time until
            // the encoder reports isDone.
            JPGEncoder encoder = new JPGEncoder(promoTexture, 85.0f);

            while (!encoder.isDone)
                yield return null;

            string destination = System.IO.Path.Combine(Application.persistentDataPath, _promoImageFilename + ".jpg");
            // The JPEG is written in the editor too; only the share intent is skipped there.
            File.WriteAllBytes(destination, encoder.GetBytes());

            if (!Application.isEditor)
            {
                // Share via Android Native
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                // Builds an ACTION_SEND intent: the saved file as the stream, the store link as
                // text and the title as the subject.
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

                // Image
                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                // A file URI pointing at the JPEG just saved in persistent storage.
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

                // Link
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), _appMessage);

                // Subject
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), _appName);

                // Image Type
                intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");

                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                // A chooser lets the player pick the receiving app. Its title is "Share " followed
                // by the title text.
                AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share " + _appName);
                currentActivity.Call("startActivity", jChooser);
            }
        }

        /// <summary>
        /// Scans every installed package and compares names exactly. Returns true at the first
        /// match and false if there is none.
        /// </summary>
        bool checkPackageAppIsPresent(string package)
        {
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
            // Flag 0 requests the package list without extra details.
            AndroidJavaObject installedPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
            int number = installedPackages.Call<int>("size");

            for (int i = 0; i < number; i++)
            {
                AndroidJavaObject item = installedPackages.Call<AndroidJavaObject>("get", i);
                string packageName = item.Get<string>("packageName");

                if (packageName.CompareTo(package) == 0)
                    return true;
            }
            return false;
        }

        #endregion

        #endregion
    }
}
