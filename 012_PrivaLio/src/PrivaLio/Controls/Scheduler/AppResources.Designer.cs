namespace PrivaLio.Controls.Scheduler {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal AppResources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PrivaLio.Controls.Scheduler.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        
        internal static string DayScheduler {
            get {
                return ResourceManager.GetString("DayScheduler", resourceCulture);
            }
        }
        
        internal static string DaysInMonth {
            get {
                return ResourceManager.GetString("DaysInMonth", resourceCulture);
            }
        }
        
        internal static string EveryMonth {
            get {
                return ResourceManager.GetString("EveryMonth", resourceCulture);
            }
        }
        
        internal static string MonthsDeviderString {
            get {
                return ResourceManager.GetString("MonthsDeviderString", resourceCulture);
            }
        }
    }
}
