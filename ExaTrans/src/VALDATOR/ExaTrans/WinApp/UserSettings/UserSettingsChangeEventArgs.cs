/*
 * Event data that names the one setting that changed, so handlers can tell which setting to react
 * to.
 */
using System;

namespace VALDATOR.ExaTrans.WinApp.UserSettings
{
    class UserSettingsChangeEventArgs : EventArgs
    {


        public string SettingName { get; set; }

        public UserSettingsChangeEventArgs(string settingName)
        {
            this.SettingName = settingName;
        }
    }
}
