namespace BellaNex.Properties
{
    using System.Configuration;
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        public Settings()
        {
        }

        private void SettingChangingEventHandler(object sender, SettingChangingEventArgs e)
        {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e)
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Configuration.UserScopedSettingAttribute(), global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SBNfilterPath
        {
            get
            {
                return ((string)(this["SBNfilterPath"]));
            }
            set
            {
                this["SBNfilterPath"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Configuration.UserScopedSettingAttribute(), global::System.Configuration.DefaultSettingValueAttribute("4943")]
        public string cuttingPoint
        {
            get
            {
                return ((string)(this["cuttingPoint"]));
            }
            set
            {
                this["cuttingPoint"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Configuration.UserScopedSettingAttribute(), global::System.Configuration.DefaultSettingValueAttribute("1.0")]
        public string levelingFactor 
        {
            get
            {
                return ((string)(this["levelingFactor"]));
            }
            set
            {
                this["levelingFactor"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Configuration.UserScopedSettingAttribute(), global::System.Configuration.DefaultSettingValueAttribute("Dither")]
        public string reQuantizationMode
        {
            get
            {
                return ((string)(this["reQuantizationMode"]));
            }
            set
            {
                this["reQuantizationMode"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Configuration.UserScopedSettingAttribute(), global::System.Configuration.DefaultSettingValueAttribute("16bit")]
        public string resolution
        {
            get
            {
                return ((string)(this["resolution"]));
            }
            set
            {
                this["resolution"] = value;
            }
        }
    }
}
