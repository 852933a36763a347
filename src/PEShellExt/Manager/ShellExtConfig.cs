/*
 * Holds the list of installed product entries and stores it as one XML-serialized binary value
 * named Config under a subkey of the current user's registry hive. The file-name parameters on
 * Read and Save are accepted but unused, since all storage goes through ReadFromReg and SaveToReg.
 * GetNewestExtInfos, Remove and Exist first run SortByTime, which rewrites Infos in place. A later
 * Save therefore writes that filtered list. Errors are swallowed and reported as null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace PEShellExt.Manager
{
    [Serializable]
    public class ShellExtConfig
    {
        /// <summary>
        /// 产品详细信息，仅包含新安装的产品
        /// </summary>
        public List<ExtInfos> Infos { get; set; }

        public ShellExtConfig()
        {
            this.Infos = new List<ExtInfos>();
        }

        public static ShellExtConfig Read(string fileName)
        {
            return ReadFromReg();

        }

        public static bool Save(ShellExtConfig config, string fileName)
        {
            return SaveToReg(config);
        }

        /// <summary>
        /// Sorts oldest first, then keeps only entries passing IsValid. For each name and type,
        /// compared case-insensitively, it keeps only the first met, which is the oldest, then
        /// reorders newest first. Example: A at ticks 10 and 30 and B at 20 leave B(20) then A(10).
        /// On an exception, Infos keeps the order the first sort gave it.
        /// </summary>
        private void SortByTime()
        {
            try
            {
                this.Infos.Sort((ExtInfos a, ExtInfos b) => a.SetupTime.CompareTo(b.SetupTime));
                List<ExtInfos> tempInfos = new List<ExtInfos>();
                foreach (ExtInfos info in Infos)
                {
                    if (!info.IsValid)
                    {
                        continue;
                    }

                    var isExist = tempInfos.Exists((ExtInfos o) => o.ProductName.ToLower() == info.ProductName.ToLower()
                    && o.ProductType.ToLower() == info.ProductType.ToLower());
                    if (!isExist)
                    {
                        tempInfos.Add(info);
                    }
                }

                Infos = tempInfos;
                this.Infos.Sort((ExtInfos a, ExtInfos b) => b.SetupTime.CompareTo(a.SetupTime));
            }
            catch
            {

            }
        }

        public ExtInfos GetNewestExtInfos()
        {
            try
            {
                SortByTime();
                ExtInfos info = null;
                if ( this.Infos != null && this.Infos.Count > 0)
                {
                    // Infos is newest first after SortByTime, so First returns the entry with the
                    // largest setup time.
                    info = this.Infos.First();
                }
                return info;
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// 移除特定信息
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="productType"></param>
        public void Remove(string productName, string productType)
        {
            try
            {
                SortByTime();
                // Only the first match is removed; after SortByTime there is at most one entry per
                // name and type, so the product is gone completely.
                var index = Infos.FindIndex(o => o.ProductName.ToLower() == productName.ToLower() && o.ProductType.ToLower() == productType.ToLower());
                if (index >= 0)
                {
                    Infos.RemoveAt(index);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matches case-insensitively against the filtered list, so an entry that fails IsValid is
        /// reported as absent.
        /// </summary>
        public bool Exist(string productName, string productType)
        {
            try
            {
                SortByTime();
                var index = Infos.FindIndex(o => o.ProductName.ToLower() == productName.ToLower() 
                    && o.ProductType.ToLower() == productType.ToLower());
                return index >= 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the whole list with the single given entry rather than merging by name and
        /// type.
        /// </summary>
        public bool Update(ExtInfos extInfos)
        {
            try
            {
                Infos.Clear();
                Infos.Add(extInfos);

                return true;
            }
            catch
            {
            }

            return false;
        }

        public bool Save(string fileName)
        {
            return SaveToReg(this);
        }

        /// <summary>
        /// Opens the per-user key for writing, creating it if missing, and writes the XML bytes as
        /// a binary value named Config. Any registry or serialization exception yields false.
        /// </summary>
        public static bool SaveToReg(ShellExtConfig extConfig)
        {
            try
            {
                if (extConfig == null)
                {
                    return false;
                }
                string softwareSubDir = @"Software\Syromex\PeShellExt";

                using (RegistryKey root = ShellExtConfig.GetCurrentUserRegistryKey())
                using (RegistryKey key = root.OpenSubKey(softwareSubDir, true) ?? root.CreateSubKey(softwareSubDir, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key == null)
                    {
                        return false;
                    }

                    var bytes = SerializerUtility.Serialize(extConfig);

                    key.SetValue("Config", bytes, RegistryValueKind.Binary);

                    return true;
                }
            }
            catch (Exception)
            {

            }

            return false;
        }

        /// <summary>
        /// Returns null when the key has no values, lacks Config, holds a non-binary value, or the
        /// bytes fail to deserialize. Because the key is opened for writing with CreateSubKey as
        /// fallback, reading also creates the subkey when it is absent.
        /// </summary>
        public static ShellExtConfig ReadFromReg()
        {
            try
            {
                string softwareSubDir = @"Software\Syromex\PeShellExt";

                using (RegistryKey root = ShellExtConfig.GetCurrentUserRegistryKey())
                using (RegistryKey key = root.OpenSubKey(softwareSubDir, true) ?? root.CreateSubKey(softwareSubDir, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key == null || key.ValueCount == 0)
                    {
                        return null;
                    }

                    var configItems = key.GetValueNames().ToList();
                    if (!configItems.Contains("Config"))
                    {
                        return null;
                    }

                    object oConfig = key.GetValue("Config");
                    if (oConfig != null)
                    {
                        var bytes = oConfig as byte[];
                        if (bytes != null)
                        {
                            ShellExtConfig config;
                            // FromBytes leaves config null on failure, so returning it directly
                            // gives null for unreadable data.
                            SerializerUtility.FromBytes(bytes,out config);
                            return config;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return null;
        }

        private static RegistryKey GetCurrentUserRegistryKey()
        {
            // Uses the 64-bit view on a 64-bit system whatever the process bitness, so 32-bit and
            // 64-bit builds read and write the same key.
            return RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
        }

        /// <summary>
        /// Writes a sample config with one entry and reads it back. If the read succeeds, it
        /// appends a suffix to the first entry's ExePath and saves again. Either save overwrites
        /// any config stored for the current user.
        /// </summary>
        public static void Test()
        {
            SaveToReg(new ShellExtConfig
            {
                Infos = new List<ExtInfos>()
                {
                    new ExtInfos()
                    {
                        ProductName = "PDFelement7",
                        ProductType = "Pro",
                        Version = new Version(2,0,0,1).ToString(),
                        SetupTime = DateTime.Now.Ticks,
                        ExePath = @"F:\Git\PDFelement-Windows\Src\PDFElement\bin\Debug\PDFelement.exe",
                        LoadAssemblyFiles = new List<string>() {"PEShellBusiness.dll"},
                        ExtFiles = new List<string>()
                        {
                            @"F:\Git\PDFelement-Windows\Src\PDFElement\bin\Debug\AddIns\PEShellBase.dll",
                            @"F:\Git\PDFelement-Windows\Src\PDFElement\bin\Debug\AddIns\PEShellBusiness.dll",
                            @"F:\Git\PDFelement-Windows\Src\PDFElement\bin\Debug\AddIns\PEShellExt_x64.dll",
                        }
                    }
                }
            });
            var s= ReadFromReg();

            if (s != null)
            {
                s.Infos[0].ExePath = s.Infos[0].ExePath + " Test()";

                SaveToReg(s);
            }


        }
    }
}
