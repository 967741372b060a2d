// Stand-in for UnityEngine.RemoteSettings: values are set by the host (SetValue); ForceUpdate raises Updated on
// the next frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        private static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();

        public static event Action Updated;

        /// <summary>Sets a value, as the remote settings service would deliver it. Called by the host.</summary>
        public static void SetValue(string key, string value)
        {
            s_values[key] = value;
        }

        // A fresh player has no values and no listeners (EngineHost.Reset).
        internal static void Clear()
        {
            s_values.Clear();
            Updated = null;
        }

        public static void ForceUpdate()
        {
            EngineHost.StartRoutine(RaiseUpdated());
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            string value;
            bool result;
            if (s_values.TryGetValue(key, out value) && bool.TryParse(value, out result))
            {
                return result;
            }
            return defaultValue;
        }

        private static IEnumerator RaiseUpdated()
        {
            yield return null;
            var updated = Updated;
            if (updated != null)
            {
                updated();
            }
        }
    }
}
