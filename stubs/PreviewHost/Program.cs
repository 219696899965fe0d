// Stand-in for the preview of the Windows Screen Saver Settings dialog: a window with a preview area
// of 152 x 112 pixels; it starts the screensaver named on its command line with /p and the handle of
// that area, and kills that process when the window closes.
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PreviewHost
{
    static class Program
    {
        static void Main(string[] args)
        {
            var form = new Form { Text = "Screen Saver Settings", ClientSize = new Size(200, 160) };
            var preview = new Panel { Bounds = new Rectangle(24, 24, 152, 112) };
            form.Controls.Add(preview);
            Process screensaver = null;
            form.Shown += delegate
            {
                screensaver = Process.Start(new ProcessStartInfo(Path.GetFullPath(args[0]), "/p " + preview.Handle) { UseShellExecute = false });
            };
            form.FormClosed += delegate { screensaver.Kill(); };
            Application.Run(form);
        }
    }
}
