/*
 * Declares a parameterless void callback for scroll actions.
 */
namespace FDLink
{
    public delegate void ScrollDelegate();
}
