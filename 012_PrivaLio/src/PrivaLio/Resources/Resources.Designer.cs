namespace PrivaLio.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PrivaLio.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        
        internal static string HeaderStandardManually {
            get {
                return ResourceManager.GetString("HeaderStandardManually", resourceCulture);
            }
        }
        
        internal static string Step1StandardAutomatically {
            get {
                return ResourceManager.GetString("Step1StandardAutomatically", resourceCulture);
            }
        }
        
        internal static string Step2StandardAutomatically {
            get {
                return ResourceManager.GetString("Step2StandardAutomatically", resourceCulture);
            }
        }
        
        internal static string Step3EnterpriseAutomatically {
            get {
                return ResourceManager.GetString("Step3EnterpriseAutomatically", resourceCulture);
            }
        }
    }
}
