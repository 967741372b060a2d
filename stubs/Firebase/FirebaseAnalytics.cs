// Stand-in for Firebase Analytics (Firebase.Analytics): each logged event is printed, nothing else.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        private readonly string m_name;
        private readonly object m_value;

        public Parameter(string parameterName, string parameterValue)
        {
            m_name = parameterName;
            m_value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            m_name = parameterName;
            m_value = parameterValue;
        }

        public override string ToString()
        {
            return m_name + "=" + m_value;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventLevelEnd = "level_end";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string ParameterLevel = "level";
        public const string ParameterScore = "score";

        public static void LogEvent(string name)
        {
            Print(name, string.Empty);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Print(name, parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Print(name, parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Print(name, string.Join(", ", parameters.Select(p => p.ToString())));
        }

        private static void Print(string name, string parameters)
        {
            Debug.Log("[Firebase Analytics] " + name + " {" + parameters + "}");
        }
    }
}
