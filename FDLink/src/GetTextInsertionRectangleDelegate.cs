namespace FDLink
{
    /// <summary>
    /// Callback returning a rectangle as x, y, width and height out values.
    /// </summary>
    public delegate void GetTextInsertionRectangleDelegate(out int x, out int y, out int width, out int height);
}
