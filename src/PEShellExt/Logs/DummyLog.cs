/*
 * Satisfies ILog while writing nothing. Every level call and Log overload returns at once, and
 * nothing is ever held, so Flush and Dispose have no work to do.
 */
using System;

namespace PEShellExt.Logs
{
    /// <summary>
    /// Writes nothing.
    /// </summary>
    public class DummyLog : ILog
    {
        public void D(string tag, object msg) { }
        public void D(string tag, object msg, Exception exception) { }
        public void I(string tag, object msg) { }
        public void I(string tag, object msg, Exception exception) { }
        public void W(string tag, object msg) { }
        public void W(string tag, object msg, Exception exception) { }
        public void E(string tag, object msg) { }
        public void E(string tag, object msg, Exception exception) { }
        public void F(string tag, object msg) { }
        public void F(string tag, object msg, Exception exception) { }
        public void Log(LogLevel level, string tag, object msg) { }
        public void Log(LogLevel level, string tag, object msg, Exception exception) { }

        /// <summary>
        /// Always false, so a caller that checks the level first can skip building its message.
        /// </summary>
        public bool EnabledLog(LogLevel level)
        {
            return false;
        }

        /// <summary>
        /// Hands back the given config as it is, because no setting is kept.
        /// </summary>
        public LogConfig LoadConfig(LogConfig config)
        {
            return config;
        }

        public void Flush() { }

        public void Dispose() { }
    }
}
