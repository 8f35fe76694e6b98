namespace MELVELIX.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/BDEService/BDEDataService.svc")]
        public string WebserviceURI => ((string)(this["WebserviceURI"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string WebserviceDomain => ((string)(this["WebserviceDomain"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/BDEService/BDEService.asmx")]
        public string BDEServiceURI => ((string)(this["BDEServiceURI"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/TopalServer")]
        public string TopalURL => ((string)(this["TopalURL"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/sites/MELVELIX/")]
        public string SharepointURL => ((string)(this["SharepointURL"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string SharepointDomain => ((string)(this["SharepointDomain"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TeamViewerQS.exe")]
        public string TeamViewer => ((string)(this["TeamViewer"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bedienungsanleitung.pdf")]
        public string Bedienungsanleitung => ((string)(this["Bedienungsanleitung"]));

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SearchCHKey
        {
            get => ((string)(this["SearchCHKey"]));
            set => this["SearchCHKey"] = value;
        }
    }
}
