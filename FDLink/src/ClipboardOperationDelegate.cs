/*
 * Declares a void callback with no arguments for clipboard operations.
 */
namespace FDLink
{
    public delegate void ClipboardOperationDelegate();
}
