using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    internal class IObjectSafetyImpl : IObjectSafety
    {
        private const long E_FAIL = unchecked((int)0x80004005);

        private ObjectSafetyOptions m_options =
            ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER | ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_DATA;

        /// <summary>
        /// The options a host has set, none until it sets them.
        /// </summary>
        private ObjectSafetyOptions m_enabledOptions;

	    public long GetInterfaceSafetyOptions(ref Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions)
	    {
		    pdwSupportedOptions = (int)m_options;
		    pdwEnabledOptions = (int)m_enabledOptions;
		    return 0;
	    }

	    public long SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions)
	    {
            // An option outside the supported ones cannot be set.
            if ((dwOptionSetMask & ~(int)m_options) != 0)
                return E_FAIL;
            m_enabledOptions = (ObjectSafetyOptions)(((int)m_enabledOptions & ~dwOptionSetMask) | (dwEnabledOptions & dwOptionSetMask));
            return 0;
	    }
    }
}
