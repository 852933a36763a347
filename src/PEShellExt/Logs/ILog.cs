using System;

namespace PEShellExt.Logs
{
    /// <summary>
    /// One log with a call per level; each call is written only when EnabledLog allows its level.
    /// </summary>
    public interface ILog : IDisposable
    {
        void D(string tag, object msg);
        void D(string tag, object msg, Exception exception);
        void I(string tag, object msg);
        void I(string tag, object msg, Exception exception);
        void W(string tag, object msg);
        void W(string tag, object msg, Exception exception);
        void E(string tag, object msg);
        void E(string tag, object msg, Exception exception);
        void F(string tag, object msg);
        void F(string tag, object msg, Exception exception);

        void Log(LogLevel level, string tag, object msg);
        void Log(LogLevel level, string tag, object msg, Exception exception);

        bool EnabledLog(LogLevel level);

        LogConfig LoadConfig(LogConfig config);

        void Flush();
    }
}
