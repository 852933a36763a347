/*
 * Turns each call at or above the configured level into one timestamped line and holds the lines
 * in a list. They are appended to a dated file when the count reaches the config's Buffer, on
 * Flush, on Dispose, or before a new config is taken. The list doubles as the lock, so adding,
 * writing and switching config never interleave. The lock is re-entrant, which lets Log and
 * LoadConfig call Flush while they already hold it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PEShellExt.Logs
{
    /// <summary>
    /// Holds entries until the config's Buffer count is reached, then appends them to the file
    /// named by FileFormat in Folder.
    /// </summary>
    public class FileLog : ILog
    {
        private readonly List<string> entries = new List<string>();
        /// <summary>
        /// Until a FileLogConfig is loaded, Level is Debug and Buffer is 0, so each entry is
        /// written at once. Folder is null, which makes the write throw, and those entries are
        /// dropped.
        /// </summary>
        private FileLogConfig config = new FileLogConfig();

        public LogConfig LoadConfig(LogConfig config)
        {
            lock (this.entries)
            {
                // What is held still goes to the file of the earlier config.
                this.Flush();
                // A plain LogConfig changes only the level; the file stays where it was.
                FileLogConfig fileLogConfig = config as FileLogConfig;
                if (fileLogConfig != null)
                {
                    this.config = fileLogConfig;
                }
                else
                {
                    this.config.Level = config.Level;
                }
                return this.config;
            }
        }

        public bool EnabledLog(LogLevel level)
        {
            // Compares by enum order. With Level Info, Debug (0 >= 1) is refused and Error (3 >=
            // 1) is written.
            return level >= this.config.Level;
        }

        public void D(string tag, object msg) { this.Log(LogLevel.Debug, tag, msg); }
        public void D(string tag, object msg, Exception exception) { this.Log(LogLevel.Debug, tag, msg, exception); }
        public void I(string tag, object msg) { this.Log(LogLevel.Info, tag, msg); }
        public void I(string tag, object msg, Exception exception) { this.Log(LogLevel.Info, tag, msg, exception); }
        public void W(string tag, object msg) { this.Log(LogLevel.Warn, tag, msg); }
        public void W(string tag, object msg, Exception exception) { this.Log(LogLevel.Warn, tag, msg, exception); }
        public void E(string tag, object msg) { this.Log(LogLevel.Error, tag, msg); }
        public void E(string tag, object msg, Exception exception) { this.Log(LogLevel.Error, tag, msg, exception); }
        public void F(string tag, object msg) { this.Log(LogLevel.Fatal, tag, msg); }
        public void F(string tag, object msg, Exception exception) { this.Log(LogLevel.Fatal, tag, msg, exception); }

        public void Log(LogLevel level, string tag, object msg)
        {
            this.Log(level, tag, msg, null);
        }

        public void Log(LogLevel level, string tag, object msg, Exception exception)
        {
            if (!this.EnabledLog(level))
            {
                return;
            }

            // The line holds the time to the millisecond, the level name, the tag and msg. An
            // exception adds its message and stack trace on the following lines.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, level, tag, msg);
            if (exception != null)
            {
                line += string.Format("\n Exception = {0}\n{1}", exception.Message, exception.StackTrace);
            }

            lock (this.entries)
            {
                this.entries.Add(line);
                // With Buffer 2, the first entry waits and the second writes both.
                if (this.entries.Count >= this.config.Buffer)
                {
                    this.Flush();
                }
            }
        }

        public void Flush()
        {
            lock (this.entries)
            {
                if (this.entries.Count == 0)
                {
                    return;
                }

                try
                {
                    // The name comes from the time of the write, not the time of the entries. With
                    // a format such as yyMM, a batch held across a month end goes to the new
                    // month's file.
                    string path = Path.Combine(this.config.Folder, DateTime.Now.ToString(this.config.FileFormat));
                    File.AppendAllLines(path, this.entries);
                }
                catch
                {
                    // A log that cannot be written never fails its caller; the entries are dropped.
                }
                this.entries.Clear();
            }
        }

        public void Dispose()
        {
            this.Flush();
        }
    }
}
