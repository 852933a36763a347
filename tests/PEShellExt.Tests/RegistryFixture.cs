/*
 * Gives each registry test a cleared Config value under the current user's key and a fresh temp
 * folder. Dispose, which xUnit calls after each test, puts the value back and deletes the folder.
 * Products made here point at a shell script that writes one argument per line to args.txt, so a
 * test can see what a menu click passed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using PEShellExt.Manager;
using Xunit;

namespace PEShellExt.Tests
{
    /// <summary>
    /// Tests in this collection share one registry value, so they must run one at a time.
    /// </summary>
    [CollectionDefinition("Registry", DisableParallelization = true)]
    public class RegistryCollection
    {
    }

    /// <summary>
    /// Clears the Config value for a test and puts back what it found; makes products in a
    /// temp folder whose ExePath is a script that writes its arguments to args.txt.
    /// </summary>
    public abstract class RegistryFixture : IDisposable
    {
        private const string SubKey = @"Software\Syromex\PeShellExt";
        private readonly object savedConfig;
        protected readonly string TempDir = Path.Combine(Path.GetTempPath(), "peshellext-" + Guid.NewGuid().ToString("N"));

        protected RegistryFixture()
        {
            Directory.CreateDirectory(this.TempDir);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SubKey))
            {
                this.savedConfig = key.GetValue("Config");
                key.DeleteValue("Config", false);
            }
        }

        protected ExtInfos MakeProduct(string name, long setupTime)
        {
            string exePath = Path.Combine(this.TempDir, name + ".sh");
            File.WriteAllText(exePath, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"" + Path.Combine(this.TempDir, "args.txt") + "\"\n");
            // chmod must finish before a test can start the script directly.
            Process.Start("chmod", "+x " + exePath).WaitForExit();
            string extFile = Path.Combine(this.TempDir, name + "Ext.dat");
            File.WriteAllText(extFile, name);
            return new ExtInfos { ProductName = name, ProductType = "Pro", ExePath = exePath, SetupTime = setupTime, ExtFiles = new List<string> { extFile } };
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SubKey))
            {
                // A test that began with no Config value leaves none. Otherwise the saved value is
                // written back as binary.
                if (this.savedConfig == null)
                {
                    key.DeleteValue("Config", false);
                }
                else
                {
                    key.SetValue("Config", this.savedConfig, RegistryValueKind.Binary);
                }
            }
            Directory.Delete(this.TempDir, true);
        }
    }
}
