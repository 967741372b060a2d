// Stand-in for UnityEngine.WWW: no request leaves the machine. A request is answered over later frames by the
// in-process handler in WWW.Server (the game server stand-in); with none set it fails with an error text.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>Answers requests: (url, headers, body) gives (text, error). Set by the host.</summary>
        public static Func<string, Dictionary<string, string>, string, (string text, string error)> Server { get; set; }

        private readonly string m_url;

        public WWW(string url)
        {
            m_url = url;
            EngineHost.StartRoutine(Request());
        }

        public string text { get; private set; }

        public string error { get; private set; }

        public bool isDone { get; private set; }

        private IEnumerator Request()
        {
            yield return null;
            var server = Server;
            if (server == null)
            {
                error = "Cannot resolve destination host";
            }
            else
            {
                try
                {
                    var reply = server(m_url, new Dictionary<string, string>(), null);
                    text = reply.text;
                    error = reply.error;
                }
                catch (Exception exception)
                {
                    error = exception.Message;
                }
            }
            yield return null;
            isDone = true;
        }
    }
}
