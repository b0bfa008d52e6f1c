using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Briradex.DynamicRetail;
using Briradex.DynamicRetail.RtcAddIns;
using Xunit;

namespace Briradex.DynamicRetail.Tests
{
    public class UtilityAddInsTests
    {
        [Fact]
        public void InputBoxKeepsTypedTextUntilCleared()
        {
            InputBox addIn = new InputBox();
            // Assumes the TextBox is the add-in control's first child.
            TextBox box = (TextBox)addIn.Control.Controls[0];

            box.Text = "4711";
            Assert.Equal("4711", addIn.Value);
            // Typing in the control counts as a change. ClearValue resets both the text and the
            // flag.
            Assert.True(addIn.HasValueChanged);

            addIn.ClearValue();
            Assert.Equal("", addIn.Value);
            Assert.False(addIn.HasValueChanged);
        }

        [Fact]
        public void ListViewColoursPositiveLinesAndClears()
        {
            Briradex.DynamicRetail.RtcAddIns.ListView addIn = new Briradex.DynamicRetail.RtcAddIns.ListView();
            System.Windows.Forms.ListView list = (System.Windows.Forms.ListView)addIn.Control;

            // Colour 255 gives the General.ConvertColor colour in bold. Colour 0 keeps the list's
            // own fore colour and a regular font.
            addIn.AddLine("error", 255);
            addIn.AddLine("plain", 0);

            Assert.Equal(2, list.Items.Count);
            Assert.Equal(General.ConvertColor(255).ToArgb(), list.Items[0].ForeColor.ToArgb());
            Assert.True(list.Items[0].Font.Bold);
            Assert.Equal(list.ForeColor.ToArgb(), list.Items[1].ForeColor.ToArgb());
            Assert.False(list.Items[1].Font.Bold);

            addIn.Clear();
            Assert.Empty(list.Items);
        }

        [Fact]
        public void ListViewTimerTicksUntilDisabled()
        {
            Briradex.DynamicRetail.RtcAddIns.ListView addIn = new Briradex.DynamicRetail.RtcAddIns.ListView();
            int ticks = 0;
            addIn.Timer += (sender, e) => ticks++;

            addIn.EnableTimer(10);
            Pump(300);
            Assert.True(ticks > 0);

            addIn.DisableTimer();
            // Reset after disabling, so only ticks that arrive later are counted.
            ticks = 0;
            Pump(300);
            Assert.Equal(0, ticks);
        }

        /// <summary>
        /// Waits for the given time while pumping window messages every 5 ms, so ticks raised
        /// through the message loop can fire on this thread.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void NotificatorRelaysOnlyToRegisteredSessions()
        {
            Notificator notificator = new Notificator();
            List<MessageEventArgs> received = new List<MessageEventArgs>();
            notificator.MessageEvent += (sender, e) => received.Add(e);

            Assert.NotEqual(0, notificator.RegisterEvent(0));
            notificator.RegisterEvent(7);
            notificator.Notify(7, "hello");
            notificator.Notify(8, "not registered");
            notificator.UnregisterEvent(7);
            notificator.Notify(7, "unregistered");

            // Only the message to session 7 sent while it was registered arrives. Unregistered
            // session 8 and the post-unregister message are dropped.
            MessageEventArgs only = Assert.Single(received);
            Assert.Equal(7, only.SessionId);
            Assert.Equal("hello", only.MessageText);
        }

        [Fact]
        public void FileSystemHashesFilesAndStringsAsMd5Hex()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "abc");
                // This is the well-known MD5 of "abc"; WriteAllText writes it as three bytes with
                // no BOM, so the file and string hashes must match as lowercase hex.
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileSystem.CalculateFileHash(file));
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileSystem.CalculateHash("abc"));
                // Empty input yields an empty string, not the MD5 of zero bytes.
                Assert.Equal("", FileSystem.CalculateHash(""));
            }
            finally
            {
                File.Delete(file);
            }
            // A missing file yields an empty string instead of an exception.
            Assert.Equal("", FileSystem.CalculateFileHash(file));
        }

        [Fact]
        public void WatchFolderReportsNewFileOnceAfterSecondCall()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                using (FileSystem fileSystem = new FileSystem())
                using (SemaphoreSlim created = new SemaphoreSlim(0))
                {
                    List<string> names = new List<string>();
                    // The event can arrive on another thread, so the list is locked and the
                    // semaphore signals the test.
                    fileSystem.FileCreated += (sender, e) => { lock (names) names.Add(e.FileName); created.Release(); };
                    // The new folder lies inside the first watched one, yet the file must be
                    // reported exactly once.
                    Assert.True(fileSystem.WatchFolder(Path.GetTempPath()));
                    Assert.True(fileSystem.WatchFolder(folder));

                    File.WriteAllText(Path.Combine(folder, "sale.txt"), "1");

                    Assert.True(created.Wait(10000));
                    // Gives any duplicate report time to arrive before the list is checked.
                    Thread.Sleep(1000);
                    lock (names) Assert.Equal(new[] { "sale.txt" }, names);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WatchFolderStopsWaitingForAFileDeletedWhileHeldOpen()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                using (FileSystem fileSystem = new FileSystem())
                using (SemaphoreSlim created = new SemaphoreSlim(0))
                {
                    fileSystem.FileCreated += (sender, e) => created.Release();
                    Assert.True(fileSystem.WatchFolder(folder));

                    string gone = Path.Combine(folder, "gone.txt");
                    // FileShare.Delete lets File.Delete succeed while this stream still holds the
                    // file.
                    using (new FileStream(gone, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
                    {
                        // The watcher waits for the file while it is held open.
                        Thread.Sleep(1000);
                        File.Delete(gone);
                    }

                    // A file deleted while held open must still end the watcher's wait and raise
                    // FileCreated.
                    Assert.True(created.Wait(10000));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
