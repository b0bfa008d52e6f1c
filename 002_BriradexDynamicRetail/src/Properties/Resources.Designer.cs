namespace Briradex.DynamicRetail.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Briradex.DynamicRetail.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        private static System.Drawing.Bitmap GetBitmap(string name) {
            return new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])ResourceManager.GetObject(name, resourceCulture)));
        }
        
        internal static System.Drawing.Bitmap CopyHS {
            get { return GetBitmap("CopyHS"); }
        }
        
        internal static System.Drawing.Bitmap CutHS {
            get { return GetBitmap("CutHS"); }
        }
        
        internal static System.Drawing.Bitmap PasteHS {
            get { return GetBitmap("PasteHS"); }
        }
        
        internal static System.Drawing.Bitmap DeleteHS {
            get { return GetBitmap("DeleteHS"); }
        }
        
        internal static System.Drawing.Bitmap Properties {
            get { return GetBitmap("Properties"); }
        }
        
        internal static System.Drawing.Bitmap NewButton {
            get { return GetBitmap("NewButton"); }
        }
        
        internal static System.Drawing.Bitmap Enter {
            get { return GetBitmap("Enter"); }
        }
        
        internal static System.Drawing.Bitmap Backspace {
            get { return GetBitmap("Backspace"); }
        }
        
        internal static System.Drawing.Bitmap White_Ananas {
            get { return GetBitmap("White_Ananas"); }
        }
        
        internal static System.Drawing.Bitmap White_Ananas_small {
            get { return GetBitmap("White_Ananas_small"); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error opening device {0}..
        /// </summary>
        internal static string ErrorOpeningDevice {
            get { return ResourceManager.GetString("ErrorOpeningDevice", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device {0} does not exist..
        /// </summary>
        internal static string DeviceDoesNotExist {
            get { return ResourceManager.GetString("DeviceDoesNotExist", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error printing..
        /// </summary>
        internal static string ErrorPrinting {
            get { return ResourceManager.GetString("ErrorPrinting", resourceCulture); }
        }
    }
}
