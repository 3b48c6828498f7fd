/*
 * Keeps the four mirror options in per-user settings storage through ApplicationSettingsBase, with
 * each property reading and writing the base indexer under its own name and a typed cast.
 */
using System.Configuration;

namespace UnboundedScreen.Properties
{
    /// <summary>
    /// The mirror settings, saved per user. ScreenSize and BitRate index ScrcpyManager.ScreenSize
    /// and ScrcpyManager.BitRate (0..3).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one shared instance so that reads and writes from several threads
        /// are serialized. Changes outlast this run only after Save is called on it.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ScreenSize
        {
            get { return (int)this["ScreenSize"]; }
            set { this["ScreenSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int BitRate
        {
            get { return (int)this["BitRate"]; }
            set { this["BitRate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsRecord
        {
            get { return (bool)this["IsRecord"]; }
            set { this["IsRecord"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsPhoneNoScreen
        {
            get { return (bool)this["IsPhoneNoScreen"]; }
            set { this["IsPhoneNoScreen"] = value; }
        }
    }
}
