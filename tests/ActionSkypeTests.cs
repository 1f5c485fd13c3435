/*
 * Checks the Skype action in three ways: which selected texts Preview turns into a call item, how
 * IsInstallable follows a skype key under the classes root of the registry, and that Start calls
 * the number Preview last accepted. The client's running flag is a static field, so every Skype
 * object reports the same state, and the start test reads it before and after.
 */
using System;
using System.Collections;
using System.IO;
using clicktoapp;
using Microsoft.Win32;
using SKYPE4COMLib;
using Xunit;

namespace tests
{
    public class ActionSkypeTests
    {
        /// <summary>
        /// Wraps the text in a fresh content object with an empty history, so each check sees only
        /// that text.
        /// </summary>
        static string Preview(ActionSkype action, string text, out string toolTip)
        {
            ActionContent content = new ActionContent();
            content.Text = text;
            return action.Preview(content, new ArrayList(), out toolTip);
        }

        [Fact]
        public void PreviewOffersOnlyPhoneNumbers()
        {
            string toolTip;
            ActionSkype action = new ActionSkype();

            // Spaces, parentheses and hyphens are dropped and the leading plus is kept, so "+49
            // (30) 123-456" becomes "+4930123456" after "Call ".
            Assert.Equal("Call +4930123456", Preview(action, "+49 (30) 123-456", out toolTip));
            Assert.Equal("Call with Skype", toolTip);

            // Rejected inputs are text with letters mixed in, a number of only five digits, 31
            // digits, and null. Each gives an empty item text and an empty tooltip, which marks
            // the action as not applying.
            foreach (string text in new string[] { "030 12345 ab", "12-345", new string('1', 31), null })
            {
                Assert.Equal("", Preview(action, text, out toolTip));
                Assert.Equal("", toolTip);
            }
        }

        [Fact]
        public void IsInstallableOnlyWhileSkypeKeyExists()
        {
            // Mono keeps its registry in the folder named by MONO_REGISTRY_PATH, so a new
            // temporary folder starts the test from an empty registry.
            string registry = Path.Combine(Path.GetTempPath(), "clicktoapp-registry-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            string msg;
            ActionSkype action = new ActionSkype();

            Assert.False(action.IsInstallable(out msg));
            // Creating and then deleting the skype key switches the result each way.
            Registry.ClassesRoot.CreateSubKey("skype").Close();
            Assert.True(action.IsInstallable(out msg));
            Registry.ClassesRoot.DeleteSubKeyTree("skype");
            Assert.False(action.IsInstallable(out msg));

            Directory.Delete(registry, true);
        }

        [Fact]
        public void StartCallsTheNumberFromPreview()
        {
            string toolTip, msg;
            ActionSkype action = new ActionSkype();
            // Preview gets the text so the action keeps its digits; Start then gets an empty
            // content and must still call 0171987654.
            Preview(action, "0171 / 98 76 54", out toolTip);
            Assert.False(new Skype().Client.IsRunning);

            // Standard output is captured because placing a call writes the dialed number there,
            // and finally restores the console even if Start throws.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assert.True(action.Start(new ActionContent(), new ArrayList(), out msg));
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal("", msg);
            Assert.True(new Skype().Client.IsRunning);
            Assert.Contains("0171987654", output.ToString());
        }
    }
}
