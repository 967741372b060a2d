// Stand-in for the Facebook SDK (Facebook.Unity): Init succeeds at once; app events are printed, nothing else.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Here onHideUnity is ignored and onInitComplete runs at once inside Init, whereas the
        /// Facebook SDK calls back after initializing asynchronously.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] app activated");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null,
            Dictionary<string, object> parameters = null)
        {
            string text = "[Facebook] " + logEvent;
            if (valueToSum.HasValue)
            {
                text += " value=" + valueToSum.Value;
            }
            if (parameters != null)
            {
                text += " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
            }
            Debug.Log(text);
        }
    }
}
