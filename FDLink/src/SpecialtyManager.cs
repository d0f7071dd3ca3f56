/*
 * Gives COM clients the user's current specialty, lets them change it, and tests whether a
 * recognizer can run for a given specialty, each by forwarding to an inner ISpecialtyManager
 * passed to the internal constructor. Any ordering rules or validation of specialty identifiers
 * are left to that implementation.
 */
using log4net;
using Microsoft.Win32;

using System;
using System.Runtime.InteropServices;


namespace FDLink
{
    /// <summary>
    /// There is no ComSourceInterfaces attribute, so unlike LoginManager this class exposes no COM
    /// events.
    /// </summary>
    [GuidAttribute("337AF3E5-1FC6-4959-91A0-C1AEC73FCB9C")]
    [ProgId("FDLink.SpecialtyManager")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SpecialtyManager : StandardOleMarshalObject, ISpecialtyManager, IObjectSafety
    {
        private ISpecialtyManager _impl;

        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();

        /// <summary>
        /// Internal and unchecked: the wrapper is built inside this assembly, and a null impl would
        /// fail at the first forwarded call.
        /// </summary>
        internal SpecialtyManager(ISpecialtyManager impl)
        {
            _impl = impl;
        }

        /// <summary>Get the current specialty</summary>
        /// <returns>The identifier for the current specialty</returns>
        public string GetCurrentSpecialty()
        {
            return _impl.GetCurrentSpecialty();
        }

        /// <summary>Change the user's current specialty</summary>
        /// <param name="specialtyId">The ID of the specialty to change to</param>
        public void SetCurrentSpecialty(string specialtyId)
        {
            // The ID is forwarded exactly as given, including null or empty values.
            _impl.SetCurrentSpecialty(specialtyId);
        }

        /// <summary>Test whether a recognizer can be run for the given specialty for the user.</summary>
        /// <param name="specialtyId">The ID of the specialty to check</param>
        /// <returns>Whether the specified specialty can be run for the user</returns>
        public bool IsRecognizerAvailable(string specialtyId)
        {
            return _impl.IsRecognizerAvailable(specialtyId);
        }

        /// <summary>
        /// The same delegation to a separate IObjectSafetyImpl that the other wrappers use.
        /// </summary>
        long IObjectSafety.GetInterfaceSafetyOptions(ref System.Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            return _objectSafetyImpl.GetInterfaceSafetyOptions(ref iid, out pdwSupportedOptions, out pdwEnabledOptions);
        }

        long IObjectSafety.SetInterfaceSafetyOptions(ref System.Guid iid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return _objectSafetyImpl.SetInterfaceSafetyOptions(ref iid, dwOptionSetMask, dwEnabledOptions);
        }
    }
}
