namespace mPOS.API.Modules.LicenceModule {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("mPOS.API.Modules.LicenceModule.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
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
        
        /// <summary>
        ///   Looks up a localized string similar to Licencia je expirovaná..
        /// </summary>
        internal static string LicenceExpired {
            get {
                return ResourceManager.GetString("LicenceExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licenciu sa nepodarilo načítať..
        /// </summary>
        internal static string LicenceLoadError {
            get {
                return ResourceManager.GetString("LicenceLoadError", resourceCulture);
            }
        }
    }
}
