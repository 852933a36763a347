/*
 * Front end over ShellExtConfig for reading, replacing and clearing the product entries stored in
 * the registry, and for copying the newest product's files into the extension's own folder. Each
 * call reads the registry afresh; only the target folder given to the constructor is kept. Methods
 * swallow exceptions and report failure as null, false or -1, or by doing nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PEShellExt.Manager
{
    internal class ShellConfigManager
    {
        public static readonly string PeShellConfig = "PeShellExt.cfg";
        private readonly string shellExtExcuteDir;

        public ShellConfigManager(string shellExtExcuteDir)
        {
            this.shellExtExcuteDir = shellExtExcuteDir;
            // The result is discarded; the read also creates the registry subkey if it is missing.
            this.RefreshConfig();
        }

        /// <summary>
        /// Returns null, not an empty config, when nothing is stored, so callers need only a null
        /// check.
        /// </summary>
        public ShellExtConfig RefreshConfig()
        {
            try
            {
                ShellExtConfig config = ShellExtConfig.ReadFromReg();
                if (config == null || config.Infos == null || config.Infos.Count <1)
                {
                    return null;
                }
                else
                {
                    return config;
                }
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public void UpdateFiles()
        {
            try
            {
                var config = this.RefreshConfig();
                if (config == null)
                {
                    return;
                }
                // This overload sorts and filters the config first: invalid entries are dropped,
                // duplicates by name and type are collapsed, and the entry with the latest setup
                // time is taken.
                var lastestInfos = config.GetNewestExtInfos();
                if (lastestInfos == null)
                {
                    return;
                }

                var exePath = lastestInfos.ExePath;

                var filePaths = lastestInfos.ExtFiles;

                if (string.IsNullOrEmpty(exePath)
                    || filePaths == null || filePaths.Count <= 0)
                {
                    return;
                }

                // Each file is copied by name alone into the extension folder, overwriting any
                // copy already there. A failing copy is skipped so the remaining files are still
                // tried, and two sources with the same file name leave the later one in place.
                foreach (var filePath in filePaths)
                {
                    var fileName = Path.GetFileName(filePath);

                    var destFilePath = Path.Combine(shellExtExcuteDir, fileName);


                    try
                    {
                        File.Copy(filePath, destFilePath, true);
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces every stored entry with the given one, because Update clears the list first,
        /// then writes the config back.
        /// </summary>
        public int UpdateInfo(ExtInfos inExtInfos)
        {
            
            try
            {
                var config = ShellExtConfig.ReadFromReg() ?? new ShellExtConfig();

                config.Update(inExtInfos);
                // 0 when saved, else -1.
                return ShellExtConfig.SaveToReg(config) ? 0 : -1;
            }
            catch (System.Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// If nothing is stored, or no valid entry survives sorting, an empty config is saved and
        /// the save result returned. GetNewestExtInfos filters the list in place, so the config
        /// saved at the end holds only valid, deduplicated entries, minus the one matching this
        /// name and type.
        /// </summary>
        public bool RemoveInfo(ExtInfos inExtInfos)
        {
            try
            {
                // The path is ignored; reading and saving both go to the registry.
                var filePath = Path.Combine(shellExtExcuteDir, PeShellConfig);

                ShellExtConfig config = null;
                // With no config stored, an empty one is saved.
                if (ShellExtConfig.Read(filePath) == null)
                {
                    config = new ShellExtConfig();
                    return config.Save(filePath);

                }

                config = ShellExtConfig.Read(filePath);
                if (config == null || config.GetNewestExtInfos() == null)
                {
                    config = new ShellExtConfig();
                    return config.Save(filePath);

                }

                config.Remove(inExtInfos.ProductName, inExtInfos.ProductType);

                return config.Save(filePath);
            }
            catch
            {

            }
            return false;
        }

        public bool ClearAllInfo()
        {
            try
            {
                var filePath = Path.Combine(shellExtExcuteDir, PeShellConfig);
                // Saves an empty config over whatever entries were stored.
                ShellExtConfig config = new ShellExtConfig();
                config.Save(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the newest entry's own ExtFiles list only when that entry passes IsValid;
        /// otherwise a new empty list.
        /// </summary>
        public List<string> GetNewestExtFiles()
        {
            var result = new List<string>();
            var infos = this.GetNewestExtInfos();
            if (infos != null && infos.IsValid == true)
            {
                return infos.ExtFiles;
            }

            return result;
        }

        public ExtInfos GetNewestExtInfos()
        {
            try
            {
                var config = this.RefreshConfig();

                if (config == null || config.Infos == null || config.Infos.Count == 0)
                {
                    return null;
                }

                // Takes the last entry in stored order, without the sorting and validity filter
                // that ShellExtConfig.GetNewestExtInfos applies; after UpdateInfo the list holds
                // one entry.
                return config.Infos.Last();
            }
            catch (System.Exception)
            {

            }

            return null;
        }
    }
}
