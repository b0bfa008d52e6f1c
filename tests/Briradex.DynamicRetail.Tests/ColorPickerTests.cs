using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Briradex.DynamicRetail.RtcAddIns;
using Xunit;

namespace Briradex.DynamicRetail.Tests
{
    public class ColorPickerTests
    {
        [Fact]
        public void ValueSetThenReadGivesTheSameInteger()
        {
            ColorPicker picker = new ColorPicker();
            using (Form form = new Form())
            {
                form.Controls.Add(picker.Control);
                form.Show();

                picker.Value = 0x123456;
                // Lets the control handle its pending messages before Value is read back.
                Application.DoEvents();

                Assert.Equal(0x123456, picker.Value);
                // Setting Value from code does not count as a change.
                Assert.False(picker.HasValueChanged);
            }
        }

        [Fact]
        public void ChoosingStandardColoursThroughTheDropDownChangesValue()
        {
            ColorPicker picker = new ColorPicker();
            using (Form form = new Form())
            {
                form.Controls.Add(picker.Control);
                form.Show();
                picker.Value = 0x123456;
                Button button = picker.Control.Controls.OfType<Button>().Single();

                // The second choice reopens the same list, now with the current colour selected.
                foreach (Color choice in new[] { Color.Red, Color.Blue })
                {
                    ListBox shown = null;
                    bool stuck = false;
                    // PerformClick returns only after the drop-down closes, so the timer acts from
                    // inside that wait.
                    using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
                    {
                        // While the drop-down is open, the user selects the colour in its list; a
                        // drop-down still open a tick later is closed so the test cannot hang.
                        timer.Tick += delegate
                        {
                            Form dropDown = form.OwnedForms.FirstOrDefault(f => f.Visible);
                            if (dropDown == null)
                                return;
                            // A drop-down still visible on a later tick means the selection did
                            // not close it.
                            stuck = shown != null;
                            if (stuck)
                            {
                                dropDown.Hide();
                                return;
                            }
                            shown = dropDown.Controls.OfType<ListBox>().Single();
                            shown.SelectedIndex = shown.Items.IndexOf(choice);
                        };
                        timer.Start();
                        button.PerformClick();
                    }

                    Assert.NotNull(shown);
                    Assert.False(stuck);
                    // Value is the Win32 colour with red in the low byte: Red is 0x0000FF and Blue
                    // is 0xFF0000.
                    Assert.Equal(ColorTranslator.ToWin32(choice), picker.Value);
                    Assert.True(picker.HasValueChanged);
                }
            }
        }
    }
}
