/*
 * Holds six per-user configuration values on one shared settings object. Each property reads and
 * writes the base settings store under its own name as the key. When nothing has been stored yet,
 * a property falls back to the text in its default-value attribute, converted to the property's
 * type.
 */
namespace TallaNix.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the single instance so reads and writes go through locked access.
        /// Every caller reaches this one object through Default, so a value changed in one place is
        /// seen by all callers.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get => defaultInstance;
        }
        
        /// <summary>
        /// User-scoped values can change at run time and are kept per user. The default text
        /// "False" is converted to the bool type, so a profile with nothing stored reads false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsEmergencyMode {
            get {
                // The indexer returns object, and the cast relies on the store having already
                // converted the value to the declared type of the property.
                return ((bool)(this["IsEmergencyMode"]));
            }
            set {
                this["IsEmergencyMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MainServerInput {
            get {
                return ((string)(this["MainServerInput"]));
            }
            set {
                this["MainServerInput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("postgres")]
        public string SqlUser {
            get {
                return ((string)(this["SqlUser"]));
            }
            set {
                this["SqlUser"] = value;
            }
        }
        
        /// <summary>
        /// The default text "5" becomes the int 5 on first read. The getter unboxes the stored
        /// object, so whatever is stored under this key must be an int.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int SqlConnectTimeoutInSec {
            get {
                return ((int)(this["SqlConnectTimeoutInSec"]));
            }
            set {
                this["SqlConnectTimeoutInSec"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("oikdb")]
        public string SqlDbname {
            get {
                return ((string)(this["SqlDbname"]));
            }
            set {
                this["SqlDbname"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CfsUser {
            get {
                return ((string)(this["CfsUser"]));
            }
            set {
                this["CfsUser"] = value;
            }
        }
    }
}
