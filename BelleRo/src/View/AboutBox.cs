/*
 * Builds the About dialog in code rather than from a designer: a fixed-size, centred window with
 * one text label filling the client area and an OK button docked at the bottom. All visible text
 * comes from the shared Strings resources, and the version line shows this assembly's version.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TeltaTec.Resources;

namespace BelleRo.View
{
    /// <summary>The About dialog of the tray menu: title, version, copyright, description and contact.</summary>
    internal class AboutBox : Form
    {
        /// <summary>The version of the updater, which the update check sends as the current build.</summary>
        internal static string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public AboutBox()
        {
            Text = Strings.BelleRo_AboutBox_Title;
            Icon = Properties.Resources.favicon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 190);
            var text = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = string.Join("\n\n", Strings.BelleRo_Title, Strings.BelleRo_AboutBox_Version + " " + AssemblyVersion,
                    Strings.BelleRo_AboutBox_Copyright, Strings.BelleRo_AboutBox_Description, Strings.BelleRo_AboutBox_ContactUs)
            };
            // The button closes the dialog through its Click handler, and AcceptButton lets the
            // Enter key trigger it too.
            var ok = new Button { Text = Strings.BelleRo_OkButton_Text, Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            ok.Click += (s, e) => Close();
            Controls.Add(text);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
