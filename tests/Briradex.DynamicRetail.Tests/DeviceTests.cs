using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using Briradex.DynamicRetail.PosDevices;
using Microsoft.Win32;
using POS.Devices;
using Xunit;

namespace Briradex.DynamicRetail.Tests
{
    /// <summary>
    /// The device wrappers and add-ins on the device stand-in (stubs/POS.Devices), whose devices are
    /// registered in (Mono's) registry as OPOS registers its service objects.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// OPOS looks up a service object under this key by device class and name, as in
        /// PosPrinter\Printer1.
        /// </summary>
        private const string ServiceOPOS = @"SOFTWARE\OLEforRetail\ServiceOPOS\";
        private static readonly string[] Devices =
        {
            @"PosPrinter\Printer1", @"PosPrinter\Printer2", @"CashDrawer\Drawer1", @"LineDisplay\Display1",
            @"MSR\Msr1", @"Keylock\Key1", @"SmartCardRW\Card1"
        };

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with all devices
        /// registered, and Dispose removes them.
        /// </summary>
        public DeviceTests()
        {
            foreach (string device in Devices)
                Registry.LocalMachine.CreateSubKey(ServiceOPOS + device).Close();
        }

        public void Dispose()
        {
            foreach (string device in Devices)
                Registry.LocalMachine.DeleteSubKey(ServiceOPOS + device, false);
        }

        [Fact]
        public void ReceiptPrintedThroughTheControlReachesThePrinterInOrderWithFormattingAndCut()
        {
            PosPrinterControl printer = new PosPrinterControl();
            Assert.True(printer.OpenDevice("Printer1"));
            printer.AddReceiptLine("Corner Shop");
            // The arguments after the text are bold, italic, underline, double size and alignment.
            // Each formatted line starts with ESC|N, then its alignment, then one sequence per set
            // flag in that order.
            printer.AddFormattedReceiptLine("TOTAL 9.99", true, false, true, true, 1);
            printer.AddFormattedReceiptLine("Thank you", false, true, false, false, 2);
            printer.AddJournalLine("Sale 9.99");
            // The cut, four line feeds and a cut sequence, lands after the receipt lines.
            printer.Cut();
            // A negative logo id prints the logo with the positive id.
            printer.Print(-3, 1252);

            Assert.Equal("\x1bp\0" + "30\n"
                         + "Corner Shop\n"
                         + "\x1b|N\x1b|cA\x1b|bC\x1b|uC\x1b|4CTOTAL 9.99\n"
                         + "\x1b|N\x1b|rA\x1b|iCThank you\n"
                         + "\n\n\n\n\x1b|90P",
                         OPOSPOSPrinter.Printed("Printer1", PosPrinterSettings.PTR_S_RECEIPT));
            Assert.Equal("Sale 9.99\n", OPOSPOSPrinter.Printed("Printer1", PosPrinterSettings.PTR_S_JOURNAL));
        }

        [Fact]
        public void PrintOnAPrinterThatCannotBeOpenedFailsAndKeepsTheLines()
        {
            PosPrinter printer = new PosPrinter();
            Assert.True(printer.OpenDevice("Printer2"));
            printer.AddReceiptLine("Kept for the next try");
            // Print opens the device again, so removing the key after OpenDevice still makes it
            // fail.
            Registry.LocalMachine.DeleteSubKey(ServiceOPOS + Devices[1]);
            // Print reports the failure in a message box, which would block the test without the
            // closer.
            Assert.False(DismissingMessages(() => printer.Print(0, 1252)));
            Assert.Contains("Printer2", printer.LastErrorText);

            // The same kept lines print once the device can be opened again.
            Registry.LocalMachine.CreateSubKey(ServiceOPOS + Devices[1]).Close();
            Assert.True(printer.Print(0, 1252));
            Assert.Equal("Kept for the next try\n", OPOSPOSPrinter.Printed("Printer2", PosPrinterSettings.PTR_S_RECEIPT));
        }

        /// <summary>
        /// Runs the action while a timer closes the message boxes it shows.
        /// </summary>
        private static T DismissingMessages<T>(Func<T> action)
        {
            using (Timer closer = new Timer { Interval = 100 })
            {
                // Open forms are copied to a list first because closing one changes
                // Application.OpenForms. The timer ticks only while a message loop runs, such as a
                // message box's.
                closer.Tick += (sender, e) => { foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Close(); };
                closer.Start();
                return action();
            }
        }

        [Fact]
        public void KickedOutDrawerIsOpened()
        {
            // A second handle to the same drawer lets the test see the state that the control's
            // kick-out leaves.
            OPOSCashDrawer drawer = new OPOSCashDrawer();
            drawer.Open("Drawer1");
            try
            {
                PosCashdrawerControl control = new PosCashdrawerControl();
                control.CashDrawerStart("Drawer1");
                Assert.True(control.CashDrawer.OpenDevice("Drawer1"));
                Assert.False(drawer.DrawerOpened);
                Assert.True(control.KickOut());
                Assert.True(drawer.DrawerOpened);

                // After restarting with an unknown name, KickOut returns false rather than
                // throwing.
                control.CashDrawerStart("NoSuchDrawer");
                Assert.False(control.KickOut());
            }
            finally
            {
                drawer.Close();
                OPOSCashDrawer.CloseDrawer("Drawer1");
            }
        }

        [Fact]
        public void LinesShownReachTheLineDisplayAndEmptyLinesKeepTheirRow()
        {
            PosLineDisplayControl control = new PosLineDisplayControl();
            control.OpenLineDisplay("Display1");
            control.LineDisplay.Display("Total", "12.50", null, null, null);
            // Rows come back padded to 20 columns.
            Assert.Equal(new[] { "Total".PadRight(20), "12.50".PadRight(20) }, OPOSLineDisplay.Rows("Display1"));

            // A null line leaves its row as it was.
            control.LineDisplay.Display(null, "Change 7.50", null, null, null);
            Assert.Equal(new[] { "Total".PadRight(20), "Change 7.50".PadRight(20) }, OPOSLineDisplay.Rows("Display1"));

            control.LineDisplay.ClearLineDisplay();
            control.LineDisplay.CloseDevice();
            Assert.All(OPOSLineDisplay.Rows("Display1"), row => Assert.Equal(new string(' ', 20), row));
        }

        [Fact]
        public void SlideShowGoesOnPastFilesItCannotShowAndRefusesAMissingFolder()
        {
            Registry.ClassesRoot.CreateSubKey(".png").SetValue("Content Type", "image/png");
            // A fresh folder for each run, removed in the finally block.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                using (AdScreenForm form = new AdScreenForm())
                {
                    form.Show();
                    PictureBox imageBox = (PictureBox)form.Controls["ImageBox"];
                    Assert.False(form.StartSlideShow(Path.Combine(folder, "missing"), 0));

                    // A slideshow after the browser brings the pictures back to the front.
                    form.StartBrowser(new Uri("about:blank"), 0);
                    File.WriteAllText(Path.Combine(folder, "notes.txt"), "no picture");
                    // A folder with no picture in it still starts the show.
                    Assert.True(form.StartSlideShow(folder, 0));
                    string error = form.LastErrorText;
                    File.WriteAllText(Path.Combine(folder, "broken.png"), "no picture either");
                    // A .png that does not decode changes LastErrorText, and the show goes on.
                    Assert.True(PumpUntil(() => form.LastErrorText != error));

                    File.Delete(Path.Combine(folder, "notes.txt"));
                    File.Delete(Path.Combine(folder, "broken.png"));
                    using (System.Drawing.Bitmap picture = new System.Drawing.Bitmap(4, 3))
                        picture.Save(Path.Combine(folder, "offer.png"), System.Drawing.Imaging.ImageFormat.Png);
                    // A picture added later is found without a restart, so the folder is read
                    // again on the timer.
                    Assert.True(PumpUntil(() => imageBox.Image != null));
                    Assert.True(imageBox.Visible);
                    // The browser with no refresh stops the slideshow's timer, which outlives the form
                    // and would go on reading the deleted folder when this thread's dispatcher runs.
                    form.StartBrowser(new Uri("about:blank"), 0);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Runs the WPF dispatcher, whose timers drive the slideshow and the keypad's recolouring, until
        /// done or 10 seconds passed.
        /// </summary>
        internal static bool PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                DispatcherFrame frame = new DispatcherFrame();
                // Queued at SystemIdle, the stop request lets the frame run all pending dispatcher
                // work first; DoEvents then runs the Windows Forms messages.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                Application.DoEvents();
            }
            // done is checked once more after the loop, so a condition met on the last pass still
            // counts.
            return done();
        }

        [Fact]
        public void ExplorerListsTheRegisteredDevicesOfAClassOnly()
        {
            PosExplorerControl control = new PosExplorerControl();
            Assert.NotNull(control.Control);

            List<string> msrs = control.Explorer.GetDevices("MSR").Select(d => d.ServiceObjectName).ToList();
            // Mono's registry gives key names in lower case.
            Assert.Contains("Msr1", msrs, StringComparer.OrdinalIgnoreCase);
            Assert.DoesNotContain("Printer1", msrs, StringComparer.OrdinalIgnoreCase);
            // An unknown class gives an empty list.
            Assert.Empty(control.Explorer.GetDevices("NoSuchClass"));
        }

        [Fact]
        public void SwipeReachesTheSessionRegisteredLastUntilUnregistered()
        {
            PosMsr msr = new PosMsr();
            Assert.True(msr.OpenDevice("Msr1"));
            List<ReadTracksEventArgs> tracks = new List<ReadTracksEventArgs>();
            List<ReadDataEventArgs> data = new List<ReadDataEventArgs>();
            msr.ReadTracks += (sender, e) => tracks.Add(e);
            msr.ReadData += (sender, e) => data.Add(e);
            // Of two registered sessions, only the last one gets a swipe. After it unregisters the
            // earlier one gets it, and after both unregister no session does.
            msr.Register(4);
            msr.Register(7);

            OPOSMSR.Swipe("Msr1", "%B4111111111111111^DOE/JOHN^2512101?", ";4111111111111111=2512101?", "", "");
            msr.Unregister(7);
            OPOSMSR.Swipe("Msr1", "%B5500000000000004^ROE/JANE^2706101?", "", "", "");
            msr.Unregister(4);
            OPOSMSR.Swipe("Msr1", "%B4111111111111111^DOE/JOHN^2512101?", "", "", "");

            Assert.Equal(new[] { 7, 4 }, tracks.Select(e => e.SessionId));
            Assert.Equal(";4111111111111111=2512101?", tracks[0].Track2);
            Assert.Equal(new[] { 7, 4 }, data.Select(e => e.SessionId));
            // Parsed from track 1: the account comes after %B, the name as LAST/FIRST between the
            // carets, and the expiry as the four digits after the second caret, 2512 here.
            Assert.Equal(new[] { "4111111111111111", "2512", "JOHN", "DOE" },
                         new[] { data[0].AccountNumber, data[0].ExpirationDate, data[0].FirstName, data[0].LastName });
            Assert.Equal("ROE", data[1].LastName);
        }

        [Fact]
        public void KeyTurnReachesTheRegisteredSessionUntilUnregistered()
        {
            PosKeyLock keyLock = new PosKeyLock();
            Assert.True(keyLock.OpenDevice("Key1"));
            List<KeyPositionChangedEventArgs> turns = new List<KeyPositionChangedEventArgs>();
            keyLock.KeyPositionChanged += (sender, e) => turns.Add(e);
            keyLock.Register(2);

            OPOSKeylock.TurnKey("Key1", 3);
            keyLock.Unregister(2);
            OPOSKeylock.TurnKey("Key1", 2);

            // Only the first turn reached session 2; Position still follows the later turn.
            Assert.Equal(new[] { Tuple.Create(2, 3) }, turns.Select(e => Tuple.Create(e.SessionId, e.KeyPostion)));
            Assert.Equal(2, keyLock.Position);
        }

        [Fact]
        public void SmartCardDataReachesTheRegisteredSessionUntilUnregistered()
        {
            PosSmartCard reader = new PosSmartCard();
            Assert.True(reader.OpenDevice("Card1"));
            List<DataReceivedEventArgs> cards = new List<DataReceivedEventArgs>();
            reader.DataReceivedEvent += (sender, e) => cards.Add(e);
            reader.Register(5);

            OPOSSmartCardRW.InsertCard("Card1", "CUSTOMER 1001");
            OPOSSmartCardRW.InsertCard("Card1", "CUSTOMER 1002");
            reader.Unregister(5);
            OPOSSmartCardRW.InsertCard("Card1", "CUSTOMER 1003");

            // Both reads before Unregister arrive in order; the third is dropped.
            Assert.Equal(new[] { "5:CUSTOMER 1001", "5:CUSTOMER 1002" }, cards.Select(e => e.SessionId + ":" + e.Data));
        }

        [Fact]
        public void UnknownDeviceNameIsRefusedWithItsMessage()
        {
            PosSmartCard reader = new PosSmartCard();
            Assert.False(reader.OpenDevice("NoSuchReader"));
            Assert.Contains("NoSuchReader", reader.LastErrorText);
            // Writing fails on a reader that did not open.
            Assert.False(reader.WriteData("CUSTOMER 1001"));
        }
    }
}
