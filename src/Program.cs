/*
 * Reads screensaver-style command-line switches and starts the game in the matching mode. "/c"
 * shows the configuration dialog, and "/p" runs the game inside the window whose handle is
 * supplied. Anything else, including "/s" or no arguments, falls through to a borderless, topmost
 * game window. The isPreview flag is what keeps the config and preview paths from also starting
 * that fallback window.
 */
using System;
using System.Windows.Forms;

namespace CylonScreensaverXNA
{
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            IntPtr previewHandle = new IntPtr(0);
            bool isPreview = false;

            if (args.Length > 0)
            {
                var firstArg = args[0].ToLower().Trim();

                //this will get set to the window handle we need to draw within
                string windowHandle = null;

                // A switch longer than two characters carries its handle after a one-character
                // separator: "/p:1234" gives handle "1234" and switch "/p". Otherwise the handle
                // is taken from the second argument.
                if (firstArg.Length > 2)
                {
                    windowHandle = firstArg.Substring(3).Trim();
                    firstArg = firstArg.Substring(0, 2);
                }
                else if (args.Length > 1)
                {
                    windowHandle = args[1];
                }

                //show config form
                if (firstArg == "/c")
                {
                    ConfigurationForm cf = new ConfigurationForm();
                    cf.ShowDialog();
                    // Setting this skips the fallback game launch once the dialog closes.
                    isPreview = true;
                }
                //show in small window (preview)
                else if (firstArg == "/p")
                {
                    //no preview window specified
                    if (windowHandle == null)
                    {
                        MessageBox.Show("Sorry, but the expected window handle was not provided.", "ScreenSaver",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                        return;
                    }

                    // The handle text is read as a decimal number.
                    previewHandle = (System.IntPtr)long.Parse(windowHandle);
                    isPreview = true;

                    using (Game1 game = new Game1(previewHandle))
                    {
                        game.Run();
                    }
                }
                //full-screen
                else if (firstArg == "/s")
                {

                }
            }

            if (!isPreview)
            {
                using (Game1 game = new Game1())
                {
                    // The game window is backed by a WinForms form, so it can be made borderless
                    // and kept above other windows before Run starts the loop.
                    var control = Control.FromHandle(game.Window.Handle);
                    var form = control.FindForm();
                    form.FormBorderStyle = FormBorderStyle.None;
                    form.TopMost = true;

                    game.Run();
                }
            }

        }
    }
}
