using System;
using System.IO;
using System.Xml;
using Briradex.DynamicRetail.Designer;
using Xunit;

namespace Briradex.DynamicRetail.Tests
{
    public class DesignerTests
    {
        // A LAYOUT element as PosFormControl.LoadTouchPanel passes it: two pages, three buttons.
        const string Layout =
            "<LAYOUT Code='SALES' Width='100' Height='80' StartPage='1' Description='Sales'>" +
            "<PAGE PageIndex='1' Description='Main'><BUTTONS>" +
            "<BUTTON ButtonIndex='3' XPos='2' YPos='4' Width='10' Height='11' Caption='Void\\Item'" +
            " LoadPage='abc' BackColor='255' UseDefaultAppearance='false'><IMAGE>AQID</IMAGE></BUTTON>" +
            "<BUTTON ButtonIndex='4' XPos='x' LoadPage='2' PushAction='PAY'/>" +
            "</BUTTONS></PAGE>" +
            "<PAGE PageIndex='2' Description='Keys'><IMAGE>BAU=</IMAGE>" +
            "<BUTTONS><KEYPAD ButtonIndex='1' ButtonIsKeypad='1'/></BUTTONS></PAGE>" +
            "</LAYOUT>";

        static TouchLayoutPropertyBag ReadLayout()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(Layout);
            return new TouchLayoutPropertyBag(document.DocumentElement);
        }

        static void AssertLayout(TouchLayoutPropertyBag layout)
        {
            Assert.Equal("SALES", layout.Code);
            Assert.Equal(100, layout.PadWidth);
            Assert.Equal(80, layout.PadHeight);
            Assert.Equal(1, layout.StartPage);
            Assert.Equal(2, layout.TouchPagePropertyBags.Count);

            TouchPagePropertyBag main = layout.TouchPagePropertyBags[0];
            Assert.Equal(1, main.Index);
            Assert.Equal("Main", main.Description);
            Assert.Same(layout, main.ParentTouchLayout);
            Assert.Equal(2, main.TouchButtonPropertyBags.Count);

            TouchButtonPropertyBag void_ = main.TouchButtonPropertyBags[0];
            // PageIndex is taken from the enclosing PAGE, because the BUTTON element has no such
            // attribute.
            Assert.Equal(new[] { 1, 3, 2, 4, 10, 11 }, new[] { void_.PageIndex, void_.Index,
                void_.XPos, void_.YPos, void_.GridWidth, void_.GridHeight });
            Assert.Equal("Void\\Item", void_.Caption);
            // A LoadPage that is not a number, abc here, reads as "0".
            Assert.Equal("0", void_.LoadPage);
            Assert.Equal(255, void_.BackgroundColorValue);
            Assert.False(void_.UseDefaultAppearance);
            // The IMAGE element's base64 text becomes the image bytes.
            Assert.Equal(new byte[] { 1, 2, 3 }, void_.BackgroundImageData);
            Assert.Same(main, void_.ParentTouchPage);

            TouchButtonPropertyBag pay = main.TouchButtonPropertyBags[1];
            Assert.Equal(4, pay.Index);
            // An XPos that does not parse, x here, reads as 0.
            Assert.Equal(0, pay.XPos);
            Assert.Equal("2", pay.LoadPage);
            Assert.Equal("PAY", pay.PushAction);
            Assert.False(pay.HasBackgroundImageData);

            TouchPagePropertyBag keys = layout.TouchPagePropertyBags[1];
            Assert.Equal(2, keys.Index);
            Assert.Equal(new byte[] { 4, 5 }, keys.BackgroundImageData);
            // A KEYPAD element counts among the page's buttons, and ButtonIsKeypad='1' reads as
            // true.
            Assert.True(keys.TouchButtonPropertyBags[0].ButtonIsKeypad);
            Assert.Equal(2, keys.TouchButtonPropertyBags[0].PageIndex);
        }

        [Fact]
        public void ReadsLayoutWithPagesAndButtons()
        {
            AssertLayout(ReadLayout());
        }

        /// <summary>
        /// Skipped under Mono: its BinaryFormatter looks for serialization-callback attributes on
        /// every method of TouchPagePropertyBag, which resolves the signature of get_BackgroundBrush
        /// (System.Windows.Media.Brush) and so needs PresentationCore, absent there.
        /// </summary>
        class NotOnMonoFactAttribute : FactAttribute
        {
            public NotOnMonoFactAttribute()
            {
                // xUnit skips a fact whose Skip is set; the Mono.Runtime type exists only under
                // Mono.
                if (Type.GetType("Mono.Runtime") != null) Skip = "BinaryFormatter needs PresentationCore under Mono";
            }
        }

        [NotOnMonoFact]
        public void SerializerSavesAndLoadsLayout()
        {
            string file = Path.GetTempFileName();
            try
            {
                Serializer.SerializeObject(file, ReadLayout());
                // These are the same checks as after reading, so the round trip must keep the
                // parent links pointing at the very objects in the layout.
                AssertLayout((TouchLayoutPropertyBag)Serializer.DeserializeObject(file));
            }
            finally
            {
                // The file is removed even when an assertion fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void SerializerLoadsOnlyWhatALayoutHolds()
        {
            string file = Path.GetTempFileName();
            try
            {
                // A button's Location and Size are System.Drawing types.
                foreach (object bound in new object[] { new System.Drawing.Point(2, 4), new System.Drawing.Size(10, 11) })
                {
                    Serializer.SerializeObject(file, bound);
                    Assert.Equal(bound, Serializer.DeserializeObject(file));
                }

                Serializer.SerializeObject(file, new System.Collections.ArrayList { "SALES" });
                // An ArrayList is refused on load, even though it holds only a string.
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Serializer.DeserializeObject(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        class Sale
        {
            public string Text { get { return Item + " x" + Quantity; } }
            public string Item { get; set; }
            public int Quantity { get; set; }
        }

        [Fact]
        public void CopyPropertyValuesCopiesPastAReadOnlyProperty()
        {
            Sale copy = new Sale();
            // Text has no setter; the copy must pass over it and still copy Item and Quantity,
            // which Text then shows.
            Serializer.CopyPropertyValues(new Sale { Item = "Milk", Quantity = 2 }, copy);
            Assert.Equal("Milk x2", copy.Text);
        }
    }
}
