/*
 * Shows a fixed-size dialog whose number box starts at the glyph count read from the current
 * user's registry and writes it back there only when OK is clicked. LoadGlyphCount is also what
 * Game1 calls to read that count.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace CylonScreensaverXNA
{
    /// <summary>
    /// The settings dialog of /c: how many glyphs the screensaver keeps on screen, stored per user
    /// in the registry.
    /// </summary>
    class ConfigurationForm : Form
    {
        internal const string RegistryKey = @"Software\GlyphStreams";
        internal const string GlyphCountName = "GlyphCount";
        const int DefaultGlyphCount = 150;

        /// <summary>
        /// The box accepts only values from 10 to 1000, and setting Value outside that range
        /// throws.
        /// </summary>
        public NumericUpDown numGlyphs = new NumericUpDown { Minimum = 10, Maximum = 1000, Left = 130, Top = 12, Width = 80 };
        public Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 54, Top = 48 };
        public Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 135, Top = 48 };

        public ConfigurationForm()
        {
            Text = "Screensaver Settings";
            ClientSize = new System.Drawing.Size(224, 84);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Controls.Add(new Label { Text = "Glyphs on screen:", Left = 12, Top = 15, AutoSize = true });
            Controls.AddRange(new Control[] { numGlyphs, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            numGlyphs.Value = LoadGlyphCount();
            okButton.Click += delegate
            {
                // CreateSubKey opens the key or creates it when absent; the int cast makes
                // SetValue store a DWORD.
                using (var key = Registry.CurrentUser.CreateSubKey(RegistryKey))
                    key.SetValue(GlyphCountName, (int)numGlyphs.Value);
            };
        }

        /// <summary>
        /// The stored number of glyphs, or the default where none is stored.
        /// </summary>
        public static int LoadGlyphCount()
        {
            // A missing key gives a null key and a missing value gives null from GetValue, so
            // either case falls back to 150; a value of another registry type makes the cast
            // throw.
            using (var key = Registry.CurrentUser.OpenSubKey(RegistryKey))
                return (int)(key?.GetValue(GlyphCountName) ?? DefaultGlyphCount);
        }
    }
}
