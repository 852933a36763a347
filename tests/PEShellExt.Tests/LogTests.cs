/*
 * Checks that FileLog filters by level and writes exception text. Also checks that the shared
 * Logger writes to a monthly file beside the library.
 */
using System;
using System.IO;
using PEShellExt.Logs;
using Xunit;

namespace PEShellExt.Tests
{
    public class LogTests
    {
        [Fact]
        public void FileLogWritesEntriesAtOrAboveItsLevel()
        {
            string folder = Path.Combine(Path.GetTempPath(), "peshellext-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            FileLog log = new FileLog();
            // The quoted format names the file x.log. With Buffer 2, the Debug call is refused,
            // Info is held, and Error makes two entries, so the file exists without an explicit
            // Flush.
            log.LoadConfig(new FileLogConfig { Folder = folder, FileFormat = "\"x.log\"", Buffer = 2, Level = LogLevel.Info });

            log.D("Tag", "hidden");
            log.I("Tag", "shown");
            log.E("Other", "failed", new InvalidOperationException("boom"));

            string text = File.ReadAllText(Path.Combine(folder, "x.log"));
            Assert.Contains("Tag: shown", text);
            Assert.Contains("Other: failed", text);
            Assert.Contains("boom", text);
            Assert.DoesNotContain("hidden", text);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoggerWritesMonthlyLogBesideLibrary()
        {
            string marker = Guid.NewGuid().ToString();
            Logger.Instance.I("LogTests", marker);
            Logger.Instance.Flush();

            string folder = Path.GetDirectoryName(new Uri(typeof(Logger).Assembly.CodeBase).LocalPath);
            // The name is PEShellExt plus the two-digit year and month of the current time.
            string text = File.ReadAllText(Path.Combine(folder, "PEShellExt" + DateTime.Now.ToString("yyMM") + ".log"));
            Assert.Contains(marker, text);
        }
    }
}
