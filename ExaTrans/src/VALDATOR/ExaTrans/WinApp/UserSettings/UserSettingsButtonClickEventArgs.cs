/*
 * Event data that carries an engine string and a command string for a user-settings button click,
 * set through the constructor.
 */
using System;

namespace VALDATOR.ExaTrans.WinApp.UserSettings
{
    class UserSettingsButtonClickEventArgs : EventArgs
    {
        public UserSettingsButtonClickEventArgs(string engine, string command)
        {
            Command = command;
            Engine = engine;
        }

        public string Command { get; set; }
        public string Engine { get; set; }
    }
}
