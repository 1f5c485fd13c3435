/*
 * Turns the command-line arguments into the selected text and builds a context menu holding an
 * item for each listed action that is installable and gives a non-empty preview for that text. A
 * small top-most tool window shows a satellite image, and clicking it opens the menu at the
 * cursor. Choosing an item runs that action's Init and then its Start, shows any message and
 * closes the window, which ends the program. With no items, a message box is shown instead and the
 * program exits.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace clicktoapp
{
    static class Program
    {
        /**
         * Offers the actions for the selected text, which comes from the command line.
        **/
        [STAThread]
        static void Main(string[] args)
        {
            Logger.Init(Application.ProductVersion, Path.Combine(Application.StartupPath, "clicktoapp.log"));

            ActionContent content = new ActionContent();
            // Arguments are joined with single spaces, so "call" and "me" become "call me".
            content.Text = string.Join(" ", args);
            ArrayList history = new ArrayList();

            Form form = new Form();
            PictureBox satellite = new PictureBox();
            ContextMenuStrip menu = new ContextMenuStrip();

            foreach (ClickAction action in new ClickAction[] { new ActionSkype() })
            {
                string msg, toolTipDescription;

                // An action is shown only where it is installed and has a preview for the text
                if (!action.IsInstallable(out msg))
                    continue;

                string preview = action.Preview(content, history, out toolTipDescription);
                if (preview == "")
                    continue;

                ToolStripMenuItem item = new ToolStripMenuItem(preview, action.GetImage(), delegate
                {
                    string startMsg;

                    // Start runs only when Init succeeds; Start's message then replaces Init's,
                    // otherwise Init's message is the one shown.
                    if (action.Init(content, history, out startMsg))
                        action.Start(content, history, out startMsg);

                    if (startMsg != "")
                        MessageBox.Show(startMsg, action.Name);

                    // Closing the form ends Application.Run, so at most one action runs per
                    // launch.
                    form.Close();
                });
                item.ToolTipText = toolTipDescription;
                menu.Items.Add(item);

                // The first shown action's satellite image is kept.
                if (satellite.Image == null)
                    satellite.Image = action.GetImageSatellite();
            }

            if (menu.Items.Count == 0)
            {
                MessageBox.Show("No action is available for the selected text.", "clicktoapp");
                return;
            }

            satellite.SizeMode = PictureBoxSizeMode.AutoSize;
            satellite.Click += delegate { menu.Show(Cursor.Position); };
            form.Controls.Add(satellite);
            // Read after AutoSize has fitted the box to the image, so the window's client area
            // matches the image.
            form.ClientSize = satellite.Size;
            form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            form.TopMost = true;
            form.Text = "clicktoapp";
            Application.Run(form);
        }
    }
}
