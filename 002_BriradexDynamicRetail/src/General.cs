using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Briradex.DynamicRetail
{
    /// <summary>
    /// Helpers shared by the add-ins: messages, the host's colour integers, images and screen size.
    /// </summary>
    /// <remarks>
    /// The host exchanges colours as Win32 colour values (0x00BBGGRR), as ColorTranslator reads them.
    /// </remarks>
    public static class General
    {
        public static int ScreenWidth
        {
            get { return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width; }
        }

        public static int ScreenHeight
        {
            get { return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height; }
        }

        public static void ShowMessage(string message)
        {
            System.Windows.Forms.MessageBox.Show(message, "Dynamic Retail");
        }

        public static void ShowMessage(Exception ex)
        {
            ShowMessage(ex.Message);
        }

        public static void ShowError(string message)
        {
            System.Windows.Forms.MessageBox.Show(message, "Dynamic Retail", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        public static System.Drawing.Color ConvertColor(int color)
        {
            return System.Drawing.ColorTranslator.FromWin32(color);
        }

        public static int ConvertColor(System.Drawing.Color color)
        {
            return System.Drawing.ColorTranslator.ToWin32(color);
        }

        public static Brush ConvertToBrush(int color)
        {
            System.Drawing.Color c = ConvertColor(color);
            SolidColorBrush brush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(c.R, c.G, c.B));
            brush.Freeze();
            return brush;
        }

        public static ImageSource FromDrawingImage(System.Drawing.Image image)
        {
            MemoryStream stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return LoadBitmap(stream);
        }

        /// <summary>
        /// Loads a PNG image that this assembly holds as a WPF resource; the path is given without
        /// its extension.
        /// </summary>
        public static BitmapImage LoadBitmapFromResource(string path)
        {
            // Reading the pack scheme registers it, also in a host that is no WPF application.
            Uri uri = new Uri(System.IO.Packaging.PackUriHelper.UriSchemePack + "://application:,,,/Briradex.DynamicRetail;component/" + path + ".png");
            return LoadBitmap(Application.GetResourceStream(uri).Stream);
        }

        private static BitmapImage LoadBitmap(Stream stream)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = stream;
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// Walks the logical tree below root: every element goes into elements (keyed by its name,
        /// an unnamed one by its position), and every named element's text into values.
        /// </summary>
        public static void AddControlsToDictionary(ref Dictionary<string, string> values, ref Dictionary<string, FrameworkElement> elements, UIElement root)
        {
            FrameworkElement element = root as FrameworkElement;
            if (element != null)
            {
                string name = string.IsNullOrEmpty(element.Name) ? "#" + elements.Count : element.Name;
                elements[name] = element;
                if (!string.IsNullOrEmpty(element.Name))
                    values[name] = ElementText(element);
            }

            if (root == null)
                return;

            foreach (object child in LogicalTreeHelper.GetChildren(root))
            {
                UIElement childElement = child as UIElement;
                if (childElement != null)
                    AddControlsToDictionary(ref values, ref elements, childElement);
            }
        }

        private static string ElementText(FrameworkElement element)
        {
            if (element is TextBox)
                return ((TextBox)element).Text;
            if (element is TextBlock)
                return ((TextBlock)element).Text;
            if (element is ContentControl)
                return Convert.ToString(((ContentControl)element).Content);
            return Convert.ToString(element.Tag);
        }

        /// <summary>
        /// One byte per character: the low byte of each character's code.
        /// </summary>
        public static byte[] String2ByteArray(string text)
        {
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
                bytes[i] = (byte)text[i];
            return bytes;
        }

        public static string ToHexString(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                hex.Append(b.ToString("x2"));
            return hex.ToString();
        }
    }
}
