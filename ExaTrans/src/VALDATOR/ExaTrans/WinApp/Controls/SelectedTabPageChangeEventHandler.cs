/*
 * Delegate type for tab page change handlers, taking the sender and TabPageChangeEventArgs.
 */
namespace VALDATOR.ExaTrans.WinApp.Controls
{
    public delegate void SelectedTabPageChangeEventHandler(object sender, TabPageChangeEventArgs e);   
}
