namespace Torronix.ApciPlus.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torronix.ApciPlus.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string GlobalsP1DNT {
            get {
                return ResourceManager.GetString("GlobalsP1DNT", resourceCulture);
            }
        }
        
        internal static string GlobalsParameterP1AFR {
            get {
                return ResourceManager.GetString("GlobalsParameterP1AFR", resourceCulture);
            }
        }
        
        internal static string GlobalsparameterP1AFS {
            get {
                return ResourceManager.GetString("GlobalsparameterP1AFS", resourceCulture);
            }
        }
        
        internal static string GlobalsParameterP1AFT {
            get {
                return ResourceManager.GetString("GlobalsParameterP1AFT", resourceCulture);
            }
        }
        
        internal static string odometerP1AFS {
            get {
                return ResourceManager.GetString("odometerP1AFS", resourceCulture);
            }
        }
        
        internal static string OutdoorTemperatureP1AFR {
            get {
                return ResourceManager.GetString("OutdoorTemperatureP1AFR", resourceCulture);
            }
        }
        
        internal static string PowerStateP1DNT {
            get {
                return ResourceManager.GetString("PowerStateP1DNT", resourceCulture);
            }
        }
        
        internal static string VehicleModeP1AFT {
            get {
                return ResourceManager.GetString("VehicleModeP1AFT", resourceCulture);
            }
        }
    }
}
