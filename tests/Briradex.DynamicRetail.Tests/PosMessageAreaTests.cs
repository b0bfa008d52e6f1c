using System.Linq;
using System.Windows.Forms;
using Briradex.DynamicRetail.RtcAddIns;
using Xunit;

namespace Briradex.DynamicRetail.Tests
{
    public class PosMessageAreaTests
    {
        [Fact]
        public void ValueIsShownBesideTheLogoWithBackslashesAsLineBreaks()
        {
            PosMessageArea area = new PosMessageArea();
            using (Form form = new Form())
            {
                form.Controls.Add(area.Control);
                form.Show();
                // A backslash in the value becomes a newline, as the Value assert shows.
                area.Value = @"Welcome\Next customer please";
                // Lets docking and layout run before the geometry is read.
                Application.DoEvents();

                Label text = area.Control.Controls.OfType<Label>().Single();
                PictureBox logo = area.Control.Controls.OfType<PictureBox>().Single();
                Assert.Equal("Welcome\nNext customer please", area.Value);
                Assert.Equal(area.Value, text.Text);
                Assert.NotNull(logo.Image);
                // The docked area follows the form; the text runs from the logo's right edge to 10
                // pixels before the area's.
                Assert.Equal(logo.Right, text.Left);
                Assert.Equal(area.Control.Width - 10, text.Right);
            }
        }

        [Fact]
        public void NullValueKeepsTheShownText()
        {
            PosMessageArea area = new PosMessageArea();
            using (Form form = new Form())
            {
                form.Controls.Add(area.Control);
                form.Show();
                area.Value = "Closed";
                // Null is ignored rather than clearing the text.
                area.Value = null;

                Assert.Equal("Closed", area.Value);
                Assert.Equal("Closed", area.Control.Controls.OfType<Label>().Single().Text);
            }
        }
    }
}
