/*
 * Loads translated UI strings for one language from an XML text resource into a dictionary, and
 * announces each load through the static OnLanguageChanged event. SetPrevious and Change do the
 * same work: they set the language, reload the strings and publish. They differ only in their
 * debug message. GetString needs one of them to have run first, since the dictionary starts out
 * null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Ralleria.Defaults;

namespace Managers
{
    public class LanguageManager : MonoBehaviour
    {

        public delegate void LanguageEvent();
        public static event LanguageEvent OnLanguageChanged;

        private Vernacular currentLanguage;
        private Dictionary<string, string> words;

        public Vernacular CurrentLanguage
        {
            get { return currentLanguage; }
        }


        public void SetPrevious(Vernacular language)
        {
            Manager.Debug.Display("Setting the language...");
            currentLanguage = language;
            LoadLanguage(currentLanguage.ToString());
            PublishEvent();
        }

        public void Change(Vernacular language)
        {
            Manager.Debug.Display("Changing the language...");
            currentLanguage = language;
            LoadLanguage(currentLanguage.ToString());
            PublishEvent();
        }

        public void Refresh()
        {
            PublishEvent();
        }

        public string GetString(string key)
        {
            string value;
            if (words.TryGetValue(key, out value))
            {
                return value;
            }
            // A missing key returns this placeholder instead of throwing, so gaps show up on
            // screen.
            return "-key-not-found-";
        }

        // PRIVATE STUFFS

        private void LoadLanguage(string language)
        {
            TextAsset xmlData = (TextAsset)Resources.Load("UI/Translations", typeof(TextAsset));

            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader fetches no external entities or DTDs that the file
            // references.
            doc.XmlResolver = null;
            doc.LoadXml(xmlData.text);
            XmlNodeList languageNodes = doc.GetElementsByTagName("languages");

            if (languageNodes != null)
            {
                // A fresh dictionary for each load keeps the previous language's strings from
                // lingering.
                words = new Dictionary<string, string>();
                XmlNodeList languageList = languageNodes[0].ChildNodes;
                for (int i = 0; i < languageList.Count; i++)
                {
                    // Check if node contains same element as in choice
                    if (languageList[i].Name == language)
                    {
                        XmlNodeList stringList = languageList[i].ChildNodes;
                        for (int j = 0; j < stringList.Count; j++)
                        {
                            if (stringList[j].Name == "string")
                            {
                                // Add throws if a name repeats within the same language.
                                words.Add(stringList[j].Attributes["name"].Value, stringList[j].InnerText);
                            }
                        }
                    }
                }
            }
            else
            {
                Manager.Debug.Display("Language not found in file");
            }
        }

        // Publish Language event
        private void PublishEvent()
        {
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged();
            }
        }
    }
}
