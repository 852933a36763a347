/*
 * Describes one installed product for the shell extension: its identity, install time, the host
 * executable it belongs to and the files it brings. Instances are serialized with XmlSerializer
 * into the registry config. IsValid is left out of that XML because it is computed from the disk
 * each time it is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace PEShellExt.Manager
{
    [Serializable]
    public class ExtInfos
    {
        public string ProductName { get; set; }

        public string ProductType { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// 安装时间
        /// </summary>
        public long SetupTime { get; set; }
        
        /// <summary>
        /// 指定的宿主程序路径，只有与该宿主程序路径相匹配了，代码才会被加载
        /// </summary>
        public string ExePath { get; set; }
        
        /// <summary>
        /// 加载的扩展程序集
        /// </summary>
        public List<string> LoadAssemblyFiles { get; set; }

        /// <summary>
        /// 相关扩展文件
        /// </summary>
        public List<string> ExtFiles { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// Valid only when name, type and host path are non-empty, Version is non-null, the host
        /// executable exists, and ExtFiles has at least one entry with every entry naming an
        /// existing file. Any exception during the check counts as invalid, and LoadAssemblyFiles
        /// is not checked.
        /// </summary>
        [XmlIgnore]
        public bool IsValid
        {
            get
            {
                try
                {
                    //相关字段不为空
                    if (string.IsNullOrEmpty(this.ProductName)
                        || string.IsNullOrEmpty(this.ProductType)
                        || this.Version == null
                        || string.IsNullOrEmpty(this.ExePath)
                        || File.Exists(this.ExePath) == false
                        || this.ExtFiles == null
                        || this.ExtFiles.Count <= 0
                        || this.ExtFiles.TrueForAll(o => !string.IsNullOrEmpty(o) && File.Exists(o)) == false 
                        ) { return false; }
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }
        public ExtInfos()
        {
            this.ProductName = "";
            this.ProductType = "";
            this.ExePath = "";
            this.ExtFiles = new List<string>();
            Note = "";
            this.Version = new System.Version(1, 0,0,0).ToString();
            this.SetupTime = DateTime.Now.Ticks;
        }

    }
}
