using System;

namespace VALDATOR.ExaTrans.WinApp.Controls
{
    /// <summary>
    /// Payload of SelectedTabPageChangeEventHandler.
    /// </summary>
    public class TabPageChangeEventArgs : EventArgs
    {
    }
}
