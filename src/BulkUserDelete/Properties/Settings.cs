/*
 * Holds sixteen user-scoped settings: fourteen on/off reset options and two strings paired with
 * the TUI and GUI password options. Each property reads and writes the base class's indexer under
 * its own name. The attribute on each gives the value used until the user has a saved one.
 */
namespace BulkUserDelete.Properties
{
    // The reset options of Page2b_SelectResetOptions, kept for the user from one run to the next.
    // Their defaults are the check states of that page's designer code.
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one instance so that access from several threads is serialized,
        /// and Default returns this same object on every call.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// User-scoped values are stored per Windows user and persist only after Save is called.
        /// Each indexer key must match its property name exactly, or the lookup throws at run time.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool resetDeleteAlternateContactNumbers
        {
            get => (bool)this["resetDeleteAlternateContactNumbers"];
            set => this["resetDeleteAlternateContactNumbers"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool resetDeleteAlternateExtensions
        {
            get => (bool)this["resetDeleteAlternateExtensions"];
            set => this["resetDeleteAlternateExtensions"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool resetDeleteAlternateMWI
        {
            get => (bool)this["resetDeleteAlternateMWI"];
            set => this["resetDeleteAlternateMWI"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool resetDeleteAlternateNames
        {
            get => (bool)this["resetDeleteAlternateNames"];
            set => this["resetDeleteAlternateNames"] = value;
        }

        /// <summary>
        /// Seven options default to True: delete greetings, delete private lists, delete voice
        /// name, disable greetings, empty mailbox, force password change and TUI password. The
        /// other seven default to False.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool resetDeleteGreetings
        {
            get => (bool)this["resetDeleteGreetings"];
            set => this["resetDeleteGreetings"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool resetDeletePrivateLists
        {
            get => (bool)this["resetDeletePrivateLists"];
            set => this["resetDeletePrivateLists"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool resetDeleteVoiceName
        {
            get => (bool)this["resetDeleteVoiceName"];
            set => this["resetDeleteVoiceName"] = value;
        }

        /// <summary>
        /// This default is False, while resetDisableGreetings, the other disable option, defaults
        /// to True.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool resetDisableNotificationDevices
        {
            get => (bool)this["resetDisableNotificationDevices"];
            set => this["resetDisableNotificationDevices"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool resetDisableGreetings
        {
            get => (bool)this["resetDisableGreetings"];
            set => this["resetDisableGreetings"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool resetEmptyMailbox
        {
            get => (bool)this["resetEmptyMailbox"];
            set => this["resetEmptyMailbox"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool resetForcePasswordToChange
        {
            get => (bool)this["resetForcePasswordToChange"];
            set => this["resetForcePasswordToChange"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool resetTUIPassword
        {
            get => (bool)this["resetTUIPassword"];
            set => this["resetTUIPassword"] = value;
        }

        /// <summary>
        /// The bool and this string are separate settings, so each keeps its own saved value.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string resetTUIPasswordString
        {
            get => (string)this["resetTUIPasswordString"];
            set => this["resetTUIPasswordString"] = value;
        }

        /// <summary>
        /// Off by default, while resetTUIPassword is on by default.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool resetGUIPassword
        {
            get => (bool)this["resetGUIPassword"];
            set => this["resetGUIPassword"] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string resetGUIPasswordString
        {
            get => (string)this["resetGUIPasswordString"];
            set => this["resetGUIPasswordString"] = value;
        }

        /// <summary>
        /// When no saved value exists, the DefaultSettingValue text is parsed as a bool, so it must
        /// read True or False.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool resetSetUserForFirstTimeEnrollment
        {
            get => (bool)this["resetSetUserForFirstTimeEnrollment"];
            set => this["resetSetUserForFirstTimeEnrollment"] = value;
        }
    }
}
