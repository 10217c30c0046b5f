using System.Configuration;

namespace pc_obtetia_collaboration.Properties
{
    /// <summary>
    /// The program's settings. Addresses and the key are fixed per build; what the program itself
    /// changes is kept per user by Save.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The web backend (stubs/Server for now).
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://localhost:8080")]
        public string Domain => (string)this["Domain"];

        /// <summary>
        /// Where uploaded frozen pictures are loaded from.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://localhost:8080")]
        public string FrozenDomain => (string)this["FrozenDomain"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("localhost")]
        public string ServerAddress => (string)this["ServerAddress"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string AppKey => (string)this["AppKey"];

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PassWord
        {
            get { return (string)this["PassWord"]; }
            set { this["PassWord"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserNameFromWeb
        {
            get { return (string)this["UserNameFromWeb"]; }
            set { this["UserNameFromWeb"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PasswordFromWeb
        {
            get { return (string)this["PasswordFromWeb"]; }
            set { this["PasswordFromWeb"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultAudioInput
        {
            get { return (string)this["DefaultAudioInput"]; }
            set { this["DefaultAudioInput"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultAudioOutput
        {
            get { return (string)this["DefaultAudioOutput"]; }
            set { this["DefaultAudioOutput"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultCamera
        {
            get { return (string)this["DefaultCamera"]; }
            set { this["DefaultCamera"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DefaultResolutionRatio
        {
            get { return (int)this["DefaultResolutionRatio"]; }
            set { this["DefaultResolutionRatio"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IfRecorder
        {
            get { return (bool)this["IfRecorder"]; }
            set { this["IfRecorder"] = value; }
        }
    }
}
