/*
 * Reads a value of one type from a string-keyed object dictionary, returning the type's default
 * otherwise.
 */
using System.Collections.Generic;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    static class ResultHelpers
    {
        public static T TryGet<T>(this Dictionary<string, object> self, string key)
        {
            // A stored null or a value of another type also gives default instead of throwing.
            if (self.TryGetValue(key, out var value) && value is T)
                return (T)value;
            return default(T);
        }
    }
}
