/*
 * Offers a Skype call when the selected text looks like a phone number. Preview normalises the
 * text and caches the number in _phone, and Start later dials that cached value through the Skype
 * COM client, so Preview must run before Start. IsInstallable reports availability from the
 * registry.
 */
using System;
using System.Collections;


using Microsoft.Win32;
using SKYPE4COMLib;

namespace clicktoapp
{
    [global::System.Serializable]
    [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public class ActionSkype : ClickAction
    {
        /// <summary>
        /// Number found by the latest Preview; empty means no call is offered.
        /// </summary>
        string _phone = "";

        public ActionSkype()
        {
            Name = "Skype";
        }

        public override System.Drawing.Image GetImage()
        {
            return clicktoapp.Properties.Resource1.skype;
        }

        public override System.Drawing.Image GetImageSatellite()
        {
            return clicktoapp.Properties.Resource1.ico_skype;
        }

        public override string Preview(ActionContent currentContent, ArrayList history, out string toolTipDescription)
        {
            toolTipDescription = "";

            if (currentContent.Text == null)
                return "";

            // Example: "+49 (0) 30-123" becomes "+49030123" (9 characters), so it is accepted.
            _phone = GetPhoneNumber(currentContent.Text);

            if (_phone == "")
                return "";


            toolTipDescription = "Call with Skype";
            return "Call " + _phone;
        }

        static string ReplaceAll(string text, string characters)
        {
            string s = text;

            for (int i = 0; i < characters.Length; i++) {
                s = s.Replace(characters[i], ' ');
            }

            return s;
        }

        string GetPhoneNumber(string text)
        {
            // Spaces, dashes, slashes and parentheses are removed before checking, so formatted
            // numbers pass.
            string s = text.Trim();

            s = s.Replace(" ", "");
            s = s.Replace("-", "");
            s = s.Replace("/", "");
            s = s.Replace("(", "");
            s = s.Replace(")", "");

            // The text is lowercased first, so uppercase letters are rejected too; digits and
            // characters not in the list, such as '+', remain.
            if(ContainsAny(s.ToLower(), "!§$%&()=?[]{}qwertzui<>opüasdfghjklöyxcvbnm,.-_"))
                return "";

                
            // After stripping, the number must be 6 to 30 characters long.
            if (s.Length < 6 || s.Length > 30)
                return "";

            return s;
        }

        bool ContainsAny(string s, string characters) {
            for (int i = 0; i < characters.Length; i++) {
                if (s.Contains(characters[i] + ""))
                    return true;
            }
            return false;
        }

        public override bool IsInstallable(out string msg)
        {
            msg = "";

            try
            {
                // The action is installable only when a "skype" key exists under
                // HKEY_CLASSES_ROOT; a registry error is logged and gives false.
                using (RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("skype"))
                {
                    return k != null;
                }
            }
            catch (Exception ex)
            {
                Logger.LogToFile("skype", ex);
            }

            return false;
        }

        public override bool Init(ActionContent currentContent, ArrayList history, out string msg)
        {
            msg = "";

            return true;
        }

        public override bool Start(ActionContent currentContent, ArrayList history, out string msg)
        {
            msg = "";

            Skype skype = null;

            try
            {
                skype = new Skype();

                // The client is started only when it is not already running.
                if (!skype.Client.IsRunning)
                {
                    skype.Client.Start(true, false);
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                Logger.LogToFile("skype", ex);
            }

            // The call is attempted even when starting the client failed.
            try
            {
                skype.PlaceCall(_phone, "", "", "");
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                Logger.LogToFile("skype", ex);
            }

            // Returns true in every case; msg holds the last exception message, if any.
            return true;
        }
    }
}
