using System.Runtime.InteropServices;

namespace boost
{
/// <summary>
/// C++/CLI Native Class Wrapper
/// (Mangled native C++ type name: struct boost::exception_ptr)
/// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal unsafe struct exception_ptr // Native: boost::exception_ptr
    {
#pragma warning disable 1591
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe static void ReleaseException(exception_ptr* instance)
        {
            // The four bytes at offset 4 are read as the handle; zero means no exception is held
            // and nothing is passed on.
            uint handle = (uint)*(int*)((byte*)instance + 4); if (handle != 0)
            {
                Module1._Xstd_invalid_argument(handle);
            }

        } // ReleaseException
    } // boost.exception_ptr
#pragma warning restore 1591
} // namespace boost
