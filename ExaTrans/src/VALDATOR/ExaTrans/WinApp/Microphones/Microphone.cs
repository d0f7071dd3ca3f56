using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp.Microphones
{
    /// <summary>
    /// The app's single view of the dictation microphones: it creates every supported device,
    /// forwards their button events on the UI thread and sends status changes to all of them.
    /// Name and family are those of the device used last (the last one that connected or sent a
    /// button); with no device they are null and SetStatus does nothing.
    /// </summary>
    internal static class Microphone
    {
        private static readonly ILogger logger = Program.Logger;

        /// <summary>
        /// One factory per supported microphone family; each device finds its own hardware and
        /// raises DeviceConnected when it does. Device families (e.g. the Philips SpeechMike) are
        /// added here.
        /// </summary>
        private static readonly Func<IMicrophone>[] DeviceFactories = { () => new PhilipsSpeechMike() };

        private static readonly List<IMicrophone> devices = new List<IMicrophone>();
        private static IMicrophone current;
        private static SynchronizationContext uiContext;

        public static event EventHandler<MicrophoneButtonEventArgs> ButtonPress;
        public static event EventHandler<MicrophoneButtonEventArgs> ButtonRelease;

        public static string FamilyName => current?.FamilyName;

        public static string GetName() => current?.GetName();

        /// <summary>
        /// Must be called on the UI thread: button events are posted back to it. Devices are
        /// created on the first call only and released when the application exits.
        /// </summary>
        public static void Init()
        {
            logger.LogDebug("Microphone.Init()");
            uiContext = SynchronizationContext.Current;
            if (devices.Count > 0)
            {
                return;
            }

            foreach (var factory in DeviceFactories)
            {
                try
                {
                    IMicrophone device = factory();
                    device.DeviceConnected += (s, e) => OnDeviceConnected(device);
                    device.DeviceDisconnected += (s, e) => OnDeviceDisconnected(device);
                    device.ButtonPress += (s, e) => Raise(device, ButtonPress, e);
                    device.ButtonRelease += (s, e) => Raise(device, ButtonRelease, e);
                    devices.Add(device);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Unable to create a microphone device");
                }
            }

            if (devices.Count > 0)
            {
                Application.ApplicationExit += (s, e) => ReleaseDevices();
            }
        }

        public static void SetStatus(MicrophoneStatus status)
        {
            foreach (var device in devices.ToArray())
            {
                try
                {
                    device.SetStatus(status);
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "Unable to set the status of microphone {Family}", device.FamilyName);
                }
            }
        }

        private static void OnDeviceConnected(IMicrophone device)
        {
            logger.LogInformation("Microphone connected: {Family} {Name}", device.FamilyName, device.GetName());
            current = device;
        }

        private static void OnDeviceDisconnected(IMicrophone device)
        {
            logger.LogInformation("Microphone disconnected: {Family}", device.FamilyName);
            if (current == device)
            {
                current = null;
            }
        }

        /// <summary>
        /// Device events come from device threads; the handlers touch the editor, so they run on
        /// the UI thread, in the order the buttons were used.
        /// </summary>
        private static void Raise(IMicrophone device, EventHandler<MicrophoneButtonEventArgs> handler, MicrophoneButtonEventArgs e)
        {
            current = device;
            if (handler == null)
            {
                return;
            }
            if (uiContext != null && SynchronizationContext.Current != uiContext)
            {
                uiContext.Post(_ => handler(device, e), null);
            }
            else
            {
                handler(device, e);
            }
        }

        private static void ReleaseDevices()
        {
            foreach (var device in devices.ToArray())
            {
                try
                {
                    device.Dispose();
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "Unable to release microphone {Family}", device.FamilyName);
                }
            }
            devices.Clear();
            current = null;
        }
    }
}
