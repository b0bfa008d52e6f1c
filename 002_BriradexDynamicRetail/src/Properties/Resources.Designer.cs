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
        
        internal static System.Drawing.Bitmap CopyHS {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("CopyHS", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap CutHS {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("CutHS", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap PasteHS {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("PasteHS", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap DeleteHS {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DeleteHS", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap Properties {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Properties", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap NewButton {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("NewButton", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap Enter {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Enter", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap White_Ananas {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("White_Ananas", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap White_Ananas_small {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("White_Ananas_small", resourceCulture); }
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
