/*
 * Callback receiving a string to insert; it returns nothing.
 */
namespace FDLink
{
    public delegate void InsertTextDelegate(string text);
}
