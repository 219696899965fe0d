/*
 * Runs the screensaver on the test thread's Windows Forms message loop, either through the
 * assembly's entry point with /s, /p or /c or through Game1 directly. The tests check the window
 * it covers, the glyphs its frames keep, where it draws a preview and what the settings dialog
 * stores. Drive is the shared harness: each test passes it the call that runs a loop and a step
 * polled on that loop. The /c tests save and restore the user's registry setting around
 * themselves.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CylonScreensaverXNA;
using Microsoft.Win32;
using Microsoft.Xna.Framework;
using Xunit;

public class ScreensaverTests
{
    /// <summary>
    /// Runs a message loop through run while a timer calls step every 50 ms until it returns true;
    /// after 30 s, or when step throws, it ends the loop and the test fails.
    /// </summary>
    static void Drive(Action run, Func<bool> step)
    {
        // An exception from the Tick handler is kept here and rethrown after run returns, so it
        // fails the test from the test's own call.
        Exception error = null;
        var started = DateTime.Now;
        using (var timer = new Timer { Interval = 50 })
        {
            timer.Tick += delegate
            {
                try
                {
                    // Once step returns true, the timer stops and the timeout no longer applies,
                    // so run must then end by itself, for example through game.Exit or Main
                    // returning.
                    if (step())
                        timer.Stop();
                    else if (DateTime.Now - started > TimeSpan.FromSeconds(30))
                        throw new TimeoutException();
                }
                catch (Exception e)
                {
                    error = e;
                    timer.Stop();
                    Application.ExitThread();
                }
            };
            timer.Start();
            run();
        }
        if (error != null)
            throw error;
    }

    static void RunProgram(params string[] args)
    {
        // Calls the screensaver's Main on this thread, so its message loop is the one that Drive's
        // timer ticks on.
        typeof(Game1).Assembly.EntryPoint.Invoke(null, new object[] { args });
    }

    static Form OpenForm(string text)
    {
        return Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.Text == text);
    }

    [Fact]
    public void ScreensaverCoversTheScreenUntilAKeyIsPressed()
    {
        Form window = null;
        Drive(() => RunProgram("/s"), () =>
        {
            // The assignment inside the condition sends the key only once, on the first tick that
            // finds the window with its empty caption. Step never returns true, so only the
            // screensaver exiting on that key ends the loop; otherwise the 30 s timeout fails the
            // test.
            if (window == null && (window = OpenForm("")) != null)
                Process.Start("xdotool", "key space").WaitForExit();
            return false;
        });
        Assert.Equal(Screen.PrimaryScreen.Bounds, window.Bounds);
        Assert.True(window.TopMost);
        Assert.Equal(FormBorderStyle.None, window.FormBorderStyle);
    }

    [Fact]
    public void FramesKeepTheScreenFilledWithGlyphsAndWordsAndDropThoseThatLeft()
    {
        using (var game = new Game1())
        {
            var first = new System.Collections.Generic.List<TextObject>();
            Drive(game.Run, () =>
            {
                // An empty snapshot is taken again on the next tick, and All over an empty list is
                // true, so the wait goes on.
                if (first.Count == 0)
                    first = game.textObjects.ToList();
                // Waits until some object has a speed multiplier other than 1 and at least one
                // object of the snapshot has been dropped.
                if (!game.textObjects.Any(glyph => glyph.fSpeedMult != 1) || first.All(game.textObjects.Contains))
                    return false;
                game.Exit();
                return true;
            });
            // Update refills up to the stored count before it adds a word, so every finished frame
            // leaves at least that many objects.
            Assert.True(game.textObjects.Count >= ConfigurationForm.LoadGlyphCount());
            Assert.DoesNotContain(game.textObjects, glyph =>
                glyph.MoveDir.X > 0 && glyph.DrawPosition.X > game.iWidth ||
                glyph.MoveDir.Y > 0 && glyph.DrawPosition.Y > game.iHeight ||
                glyph.MoveDir.X < 0 && glyph.DrawPosition.X < -96 / glyph.Y_Depth ||
                glyph.MoveDir.Y < 0 && glyph.DrawPosition.Y < -96 / glyph.Y_Depth);
            // Drawn smaller than its own scale, a glyph's colour lies between half its main colour and all of it.
            Assert.All(game.textObjects.Where(glyph => glyph.color.A > 0), glyph => Assert.True(
                glyph.color.R >= Math.Min(254, glyph.mainColor.R * (1 + glyph.fScale / glyph.Y_Depth) / 2 - 1)));
        }
    }

    [Theory]
    [InlineData(0, 1, 0)]
    [InlineData(1, 0, 1)]
    [InlineData(2, -1, 0)]
    [InlineData(3, 0, -1)]
    public void GlyphIsDroppedOnceItLeftByTheSideOppositeItsEntry(int direction, int exitX, int exitY)
    {
        using (var game = new Game1())
        {
            // Each call builds a glyph with the theory's direction, placed at the screen centre
            // shifted side times three screen sizes along the exit axis, and returns whether its
            // first Update drops it. For direction 0 on a 1920-pixel-wide screen, side 1 gives x =
            // 960 + 5760 = 6720 and side -1 gives x = -4800.
            Func<int, bool> dropped = side => new TextObject(game, 0, direction,
                game.iWidth / 2 + side * exitX * 3 * game.iWidth,
                game.iHeight / 2 + side * exitY * 3 * game.iHeight, 1, 1).Update(new GameTime());
            Assert.True(dropped(1));
            Assert.False(dropped(0));
            Assert.False(dropped(-1));
        }
    }

    [Fact]
    public void WordLettersFollowTheFirstOneSpacingApartWithOneDirectionAndSpeed()
    {
        using (var game = new Game1())
        {
            var letters = new WordObject(game, game.random, 5).GetObjects();
            var step = new Vector2(letters[1].Position.X - letters[0].Position.X, letters[1].Position.Y - letters[0].Position.Y);
            // The dot product of the first gap with the first letter's direction is below -40, so
            // the second letter lies behind the first along their path.
            Assert.True(step.X * letters[0].MoveDir.X + step.Y * letters[0].MoveDir.Y < -40);
            for (int i = 1; i < letters.Length; i++)
            {
                Assert.Equal(letters[0].MoveDir, letters[i].MoveDir);
                Assert.Equal(letters[0].fSpeedMult, letters[i].fSpeedMult);
                // Letter i must lie within i pixels, on each axis, of i gaps from the first
                // letter; with a gap of (-50, 0), letter 3 lies between x0 - 153 and x0 - 147.
                Assert.InRange(letters[i].Position.X - letters[0].Position.X - i * step.X, -i, i);
                Assert.InRange(letters[i].Position.Y - letters[0].Position.Y - i * step.Y, -i, i);
            }
        }
    }

    [Fact]
    public void PreviewDrawsIntoTheWindowItIsGiven()
    {
        using (var host = new Form { ClientSize = new Size(200, 160) })
        {
            var preview = new Panel { Bounds = new System.Drawing.Rectangle(24, 24, 152, 112), BackColor = System.Drawing.Color.Red };
            host.Controls.Add(preview);
            host.Show();
            using (var game = new Game1(preview.Handle))
            using (var shot = new Bitmap(152, 112))
            {
                Assert.Equal(152, game.iWidth);
                Assert.Equal(112, game.iHeight);
                int frames = 0;
                Drive(game.Run, () =>
                {
                    // Frames counts Drive's 50 ms ticks, not game frames, so the screen is sampled
                    // after about half a second.
                    if (++frames < 10)
                        return false;
                    using (var graphics = Graphics.FromImage(shot))
                        graphics.CopyFromScreen(preview.PointToScreen(Point.Empty), Point.Empty, shot.Size);
                    game.Exit();
                    return true;
                });
                // The game's own form must stay hidden, and the centre pixel (76, 56) of the red
                // 152 x 112 panel must have been painted over.
                Assert.False(Control.FromHandle(game.Window.Handle).Visible);
                Assert.NotEqual(System.Drawing.Color.Red.ToArgb(), shot.GetPixel(76, 56).ToArgb());
            }
        }
    }

    [Fact]
    public void PreviewWithoutAHandleWarnsAndEnds()
    {
        bool warned = false;
        Drive(() => RunProgram("/p"), () =>
        {
            var box = OpenForm("ScreenSaver");
            box?.Close();
            // Finding the box stops the polling, so the loop can end only when Main returns, after
            // which no form may remain open.
            return warned = box != null;
        });
        Assert.True(warned);
        Assert.Empty(Application.OpenForms);
    }

    /// <summary>
    /// Runs /c, sets the dialog's number and clicks the button that press picks, then puts the
    /// stored setting back as it was.
    /// </summary>
    static void Configure(int glyphs, Func<ConfigurationForm, Button> press, Action then)
    {
        // The value is null when either the key or the value is absent; in that case the finally
        // block deletes the whole key instead of writing a value back.
        var stored = Registry.CurrentUser.OpenSubKey(ConfigurationForm.RegistryKey)?.GetValue(ConfigurationForm.GlyphCountName);
        try
        {
            Drive(() => RunProgram("/c"), () =>
            {
                var dialog = (ConfigurationForm)OpenForm("Screensaver Settings");
                if (dialog == null)
                    return false;
                dialog.numGlyphs.Value = glyphs;
                press(dialog).PerformClick();
                return true;
            });
            then();
        }
        finally
        {
            if (stored == null)
                Registry.CurrentUser.DeleteSubKeyTree(ConfigurationForm.RegistryKey, false);
            else
                using (var key = Registry.CurrentUser.CreateSubKey(ConfigurationForm.RegistryKey))
                    key.SetValue(ConfigurationForm.GlyphCountName, stored);
        }
    }

    [Fact]
    public void GlyphCountSavedWithOkIsKeptByTheScreensaver()
    {
        // Game1 reads the stored count when it is constructed, so it is created only after the
        // dialog has stored 37.
        Configure(37, dialog => dialog.okButton, () =>
        {
            using (var game = new Game1())
            {
                int frames = 0;
                Drive(game.Run, () =>
                {
                    if (++frames < 3)
                        return false;
                    game.Exit();
                    return true;
                });
                Assert.InRange(game.textObjects.Count, 37, 42);
            }
        });
    }

    [Fact]
    public void CancelLeavesTheStoredGlyphCount()
    {
        int before = ConfigurationForm.LoadGlyphCount();
        // The value before + 1 differs from the stored count, so an unchanged count after Cancel
        // shows that nothing was written.
        Configure(before + 1, dialog => dialog.cancelButton, () => Assert.Equal(before, ConfigurationForm.LoadGlyphCount()));
    }
}
