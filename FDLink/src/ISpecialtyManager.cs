/*
 * Dispatch interface to read or set the current specialty by string id and to check whether a
 * recognizer exists for a given id.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("1B52A6EA-AD79-4439-8991-7B3015A1EE8B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISpecialtyManager
    {
        [DispId(1)]
        String GetCurrentSpecialty();

        [DispId(2)]
        void SetCurrentSpecialty(String specialtyId);

        [DispId(3)]
        bool IsRecognizerAvailable(String specialtyId);
    }
}
