/*
 * Writes messages to the Unity console with a coloured, bold type tag, but only while the debug
 * preference in Manager.Preference is on. The one-argument and format overloads check the flag
 * themselves and then pass a Debug-typed message to the main overload.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Managers
{
    public class DebugManager : MonoBehaviour
    {

        private bool checkEnabled
        {
            get { return Manager.Preference.DebugEnabled; }
        }

        public void Display(string message, Extensions.MessageType type)
        {
            if (!checkEnabled)
            {
                return;
            }


            string color;

            switch (type)
            {
                case Extensions.MessageType.Error:
                    color = "red";
                    break;
                case Extensions.MessageType.Warning:
                    color = "orange";
                    break;
                case Extensions.MessageType.Message:
                    color = "teal";
                    break;
                case Extensions.MessageType.Success:
                    color = "cyan";
                    break;
                // Debug, and any type not listed above, is tagged green.
                default:
                    color = "green";
                    break;
            }

            // Unity rich text: a Warning about x is logged as an orange, bold WARNING: tag
            // followed by x.
            Debug.Log("<color=" + color + "><b>" + type.ToString().ToUpper() + ":</b></color> " + message);

        }

        public void Display(string message)
        {
            if (!checkEnabled)
            {
                return;
            }
            Display(message, Extensions.MessageType.Debug);
        }

        public void Display(string format, params object[] args)
        {
            // Checking the flag before string.Format skips the formatting when debugging is off.
            if (!checkEnabled)
            {
                return;
            }
            var message = string.Format(format, args);
            Display(message, Extensions.MessageType.Debug);
        }

    }
}
