/*
 * Process-wide logger that forwards each call to one shared file log and, when enabled, echoes it
 * to the console. The file log is built once when the type initializes and writes next to the
 * executing assembly, in a file whose name carries the two-digit year and month. The static flags
 * NeedFileOutput and NeedConsoleOutput are read on every call, so changing them affects all later
 * logging through Instance. Dispose releases the shared static file log, not anything owned by the
 * instance.
 */
using PEAddInDeployment.Compacts.Utilities;
using PEShellExt.Logs;
using System;
using System.Reflection;
using System.IO;

namespace PEShellExt
{
    class Logger : ILog, IDisposable
    {
        static readonly string logFileName = "PEShellExt";
        static readonly string ext = ".log";

        /// <summary>
        /// Shared by every Logger object and created once, on first use of the type.
        /// </summary>
        static readonly ILog FileLog = CreateLogger();

        /// <summary>
        /// Public mutable switches read on each log call; PeContextMenuExtension sets them in its
        /// constructor.
        /// </summary>
        public static bool NeedConsoleOutput = false;
        public static bool NeedFileOutput = true;

        public static readonly Logger Instance = new Logger();


        private static ILog CreateLogger()
        {
            // CodeBase is a file URI; Uri.LocalPath turns it into a plain path to the loaded
            // assembly.
            string currentDllPath = new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;

            // The year and month are fixed at type initialization, so a long-running process keeps
            // writing to the file chosen at start.
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(currentDllPath),  logFileName + System.DateTime.Now.ToString("yyMM") + ext);

            if (string.IsNullOrEmpty(path))
            {
                return new DummyLog();
            }

            FileUtility.MakesureDirectoryExist(Path.GetDirectoryName(path));

            FileLogConfig logConfig = new FileLogConfig();

            logConfig.Buffer = 2;

            // The name is wrapped in quotes so the file log's date format takes it as it is.
            logConfig.FileFormat = "\"" + Path.GetFileName(path) + "\"";

            logConfig.Folder = Path.GetDirectoryName(path);

            FileLog fileLog = new FileLog();
            fileLog.LoadConfig(logConfig);

            return fileLog;
        }

        /// <summary>
        /// Disposes the static file log shared by all instances, so any later file logging goes to
        /// an already disposed log.
        /// </summary>
        public void Dispose()
        {
            FileLog.Dispose();
        }

        public LogConfig LoadConfig(LogConfig config)
        {
            return FileLog.LoadConfig(config);
        }

        public bool EnabledLog(LogLevel level)
        {
            return FileLog.EnabledLog(level);
        }

        /// <summary>
        /// Each level method writes to the file only when NeedFileOutput is set, then always calls
        /// ConsoleOutput, which checks NeedConsoleOutput itself.
        /// </summary>
        public void D(string tag, object msg)
        {
            if (NeedFileOutput)
            {
                FileLog.D(tag, msg);
            }
            ConsoleOutput(tag, msg);
        }

        public void D(string tag, object msg, Exception exception)
        {
            if (NeedFileOutput)
            {
                FileLog.D(tag, msg, exception);
            }
            ConsoleOutput(tag, msg, exception);
        }

        public void E(string tag, object msg)
        {
            if (NeedFileOutput)
            {
                FileLog.E(tag, msg);
            }
            ConsoleOutput(tag, msg);
        }

        public void E(string tag, object msg, Exception exception)
        {
            if (NeedFileOutput)
            {
                FileLog.E(tag, msg, exception);
            }
            ConsoleOutput(tag, msg, exception);
        }

        public void F(string tag, object msg)
        {
            if (NeedFileOutput)
            {
                FileLog.F(tag, msg);
            }
            ConsoleOutput(tag, msg);
        }

        public void F(string tag, object msg, Exception exception)
        {
            if (NeedFileOutput)
            {
                FileLog.F(tag, msg, exception);
            }
            ConsoleOutput(tag, msg, exception);
        }

        public void I(string tag, object msg)
        {
            if (NeedFileOutput)
            {
                FileLog.I(tag, msg);
            }
            ConsoleOutput(tag, msg);
        }

        public void I(string tag, object msg, Exception exception)
        {
            if (NeedFileOutput)
            {
                FileLog.I(tag, msg, exception);
            }
            ConsoleOutput(tag, msg, exception);
        }

        public void Log(LogLevel level, string tag, object msg)
        {
            if (NeedFileOutput)
            {
                FileLog.Log(level, tag, msg);
            }
            ConsoleOutput(level, tag, msg);
        }

        public void Log(LogLevel level, string tag, object msg, Exception exception)
        {
            if (NeedFileOutput)
            {
                FileLog.Log(level, tag, msg, exception);
            }
            ConsoleOutput(level, tag, msg, exception);
        }

        public void W(string tag, object msg)
        {
            if (NeedFileOutput)
            {
                FileLog.W(tag, msg);
            }
            ConsoleOutput(tag, msg);
        }

        public void W(string tag, object msg, Exception exception)
        {
            if (NeedFileOutput)
            {
                FileLog.W(tag, msg, exception);
            }
            ConsoleOutput(tag, msg, exception);
        }

        /// <summary>
        /// Only the file log is flushed; console output is written straight through
        /// Console.WriteLine.
        /// </summary>
        public void Flush()
        {
            if (NeedFileOutput)
            {
                FileLog.Flush();
            }
        }

        private void ConsoleOutput(string tag, object msg)
        {
            if (NeedConsoleOutput)
            {
                // Tag and message are joined with no separator; string concatenation turns a null
                // msg into nothing.
                Console.WriteLine(tag + msg);
            }
        }

        private void ConsoleOutput(string tag, object msg, Exception exception)
        {
            if (NeedConsoleOutput)
            {
                // The exception's message and stack trace are appended on new lines, so exception
                // must not be null here.
                Console.WriteLine(tag + msg + string.Format("\n Exception = {0}\n{1}", exception.Message, exception.StackTrace));
            }
        }

        private void ConsoleOutput(LogLevel level, string tag, object msg)
        {
            if (NeedConsoleOutput)
            {
                // The level's enum name is prefixed, again with no separator.
                Console.WriteLine(level + tag + msg);
            }
        }

        private void ConsoleOutput(LogLevel level, string tag, object msg, Exception exception)
        {
            if (NeedConsoleOutput)
            {
                Console.WriteLine(level + tag + msg + string.Format("\n Exception = {0}\n{1}", exception.Message, exception.StackTrace));
            }
        }
    }
}
