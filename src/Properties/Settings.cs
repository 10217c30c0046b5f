/*
 * Exposes the program's settings through ApplicationSettingsBase's string indexer. Four
 * application-scoped values are read-only here, and nine user-scoped values have setters. The two
 * password properties pass through Protect and Unprotect, so the indexer only ever holds the
 * encrypted Base64 text and callers only ever see plain text.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace pc_obtetia_collaboration.Properties
{
    /// <summary>
    /// The program's settings. Addresses and the key are fixed per build; what the program itself
    /// changes is kept per user by Save.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks this one shared instance so that indexer access from several threads
        /// takes a lock. The cast holds because it returns the instance it was given.
        /// </summary>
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

        /// <summary>
        /// Unlike Domain and FrozenDomain, this is a bare host name with no scheme or port.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("localhost")]
        public string ServerAddress => (string)this["ServerAddress"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string AppKey => (string)this["AppKey"];

        /// <summary>
        /// Stored and returned as plain text, unlike PassWord below.
        /// </summary>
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
            // A decrypted copy is made on every read and nothing is cached, so a value set through
            // the next line is seen at once.
            get { return Unprotect((string)this["PassWord"]); }
            set { this["PassWord"] = Protect(value); }
        }

        /// <summary>
        /// Kept apart from UserName and PassWord, so signing in from a web link leaves the typed
        /// account untouched.
        /// </summary>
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
            get { return Unprotect((string)this["PasswordFromWeb"]); }
            set { this["PasswordFromWeb"] = Protect(value); }
        }

        /// <summary>
        /// The three device settings hold names as strings. An empty default means no device has
        /// been chosen yet.
        /// </summary>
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

        /// <summary>
        /// The default "0" is converted by the settings provider to an int, so the unboxing cast in
        /// the getter holds.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DefaultResolutionRatio
        {
            get { return (int)this["DefaultResolutionRatio"]; }
            set { this["DefaultResolutionRatio"] = value; }
        }

        /// <summary>
        /// The default text "False" is parsed into a bool before the getter's cast sees it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IfRecorder
        {
            get { return (bool)this["IfRecorder"]; }
            set { this["IfRecorder"] = value; }
        }

        /// <summary>
        /// Passwords are kept encrypted for the current Windows user; an empty one stays empty.
        /// </summary>
        private static string Protect(string value)
        {
            // Null and "" both store "". Anything else is turned into UTF-8 bytes and encrypted
            // with DPAPI without extra entropy. It is then Base64-encoded, so the result fits in a
            // string setting.
            return string.IsNullOrEmpty(value) ? "" : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// A value that can't be decrypted, such as one saved in plain text before, reads as empty.
        /// </summary>
        private static string Unprotect(string value)
        {
            try
            {
                // FromBase64String throws on text that is not Base64. ProtectedData.Unprotect
                // throws for data encrypted under another Windows user. Both land in the catch
                // below.
                return string.IsNullOrEmpty(value) ? "" : Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                // To callers, an unreadable password looks the same as one never saved.
                return "";
            }
        }
    }
}
