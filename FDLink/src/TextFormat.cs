/*
 * Bit flags that combine: Bold with Italic gives 3, and all three give 7.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true), Flags]
    public enum TextFormat
    {
        Bold = 0x01,
        Italic = 0x02,
        Underline = 0x04
    }
}
