using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// Small helpers shared by the forms: launch-URL values onto objects, Base64 text and the
    /// monitor a window is placed on.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Copies each value whose key names a public settable property (case-insensitive) onto a
        /// new T, converted to the property's type. Values that do not convert are skipped.
        /// </summary>
        public static T GetObject<T>(NameValueCollection values) where T : new()
        {
            var obj = new T();
            foreach (string key in values.AllKeys.Where(k => k != null))
            {
                var prop = typeof(T).GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                var field = prop == null ? typeof(T).GetField(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) : null;
                var type = prop?.PropertyType ?? field?.FieldType;
                if (type == null || (prop != null && !prop.CanWrite))
                    continue;
                try
                {
                    var target = Nullable.GetUnderlyingType(type) ?? type;
                    var raw = values[key];
                    object value = target == typeof(string) ? raw
                        : target == typeof(bool) && (raw == "0" || raw == "1") ? raw == "1"
                        : TypeDescriptor.GetConverter(target).ConvertFromInvariantString(raw);
                    if (prop != null) prop.SetValue(obj, value);
                    else field.SetValue(obj, value);
                }
                catch (Exception)
                {
                    // A value of the wrong shape leaves the property at its default.
                }
            }
            return obj;
        }

        /// <summary>
        /// UTF-8 text of a Base64 string; null or empty gives an empty string.
        /// </summary>
        public static string DecodeBase64(string encoded)
        {
            if (string.IsNullOrEmpty(encoded))
                return string.Empty;
            return Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
        }

        /// <summary>
        /// The screen whose device name or index (as text) matches the identifier, or null.
        /// </summary>
        public static Screen screenWithIdentifier(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            var screens = Screen.AllScreens;
            var byName = screens.FirstOrDefault(s => s.DeviceName == id);
            if (byName != null)
                return byName;
            return int.TryParse(id, out var index) && index >= 0 && index < screens.Length ? screens[index] : null;
        }

        /// <summary>
        /// Centres the form on the identified screen; an unknown identifier leaves it where it is.
        /// </summary>
        public static void moveFormToScreenWithIdentifier(Form form, string id)
        {
            var screen = screenWithIdentifier(id);
            if (screen == null || form == null)
                return;
            var area = screen.WorkingArea;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(area.X + Math.Max(0, (area.Width - form.Width) / 2), area.Y + Math.Max(0, (area.Height - form.Height) / 2));
        }
    }
}
