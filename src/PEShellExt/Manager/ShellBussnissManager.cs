/*
 * Gates and builds the one-item context menu from the newest product registered in the config.
 * CanShowMenu accepts that product only when it is valid, and CreateMenu makes an item that starts
 * its program with the selected paths. The single instance is made by a static initializer. Its
 * constructor first copies that product's files into this library's folder, and a failure there is
 * only logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PEShellExt.Manager
{
    /// <summary>
    /// Decides from the newest registered product whether the menu shows, and builds it. One per
    /// process; creating it copies that product's files beside the extension.
    /// </summary>
    internal class ShellBussnissManager
    {
        private static readonly string logTag = "ShellBussnissManager";

        public static readonly ShellBussnissManager Instance = new ShellBussnissManager();

        private readonly ShellConfigManager shellConfigManager;

        private ShellBussnissManager()
        {
            try
            {
                // The folder of the loaded library, found as Logger finds the folder of its log.
                string currentDllPath = new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                string shellExtDir = Path.GetDirectoryName(currentDllPath);

                // If this construction throws, the field stays null. CanShowMenu then throws
                // inside its try and returns false.
                this.shellConfigManager = new ShellConfigManager(shellExtDir);
                this.shellConfigManager.UpdateFiles();

                Logger.Instance.I(logTag, "Constructor: files updated in " + shellExtDir);
            }
            catch (System.Exception exp)
            {
                Logger.Instance.I(logTag, "Constructor Exception=" + exp.Message, exp);
            }
        }

        public bool CanShowMenu(List<string> selectedItemPaths)
        {
            try
            {
                // An empty or missing selection shows no menu, before the config is even read.
                if (selectedItemPaths == null || selectedItemPaths.Count < 1)
                {
                    Logger.Instance.I(logTag, "CanShowMenu(): nothing selected");
                    return false;
                }

                ExtInfos infos = this.shellConfigManager.GetNewestExtInfos();
                // A null result, meaning no product is registered, also hides the menu.
                bool isShow = infos != null && infos.IsValid;
                Logger.Instance.I(logTag, "CanShowMenu(): newest product is valid: " + isShow);

                return isShow;
            }
            catch (System.Exception exp)
            {
                Logger.Instance.I(logTag, "CanShowMenu() Exception=" + exp.Message, exp);
                return false;
            }
        }

        public ContextMenuStrip CreateMenu(List<string> selectedItemPaths)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            try
            {
                // The product is read again here rather than kept from CanShowMenu. A null result
                // makes the next line throw, and an empty menu is returned.
                ExtInfos infos = this.shellConfigManager.GetNewestExtInfos();
                string exePath = infos.ExePath;
                // Each path is quoted, so paths with spaces reach the product whole.
                string arguments = string.Join(" ", selectedItemPaths.Select(o => "\"" + o + "\""));

                ToolStripMenuItem item = new ToolStripMenuItem("Open with " + infos.ProductName);
                // The program path and the argument string are fixed when the menu is built. For
                // example, a b.pdf and c.pdf become "a b.pdf" "c.pdf". A failed start is logged
                // and never thrown to the menu.
                item.Click += (sender, e) =>
                {
                    try
                    {
                        Logger.Instance.I(logTag, "Click: " + exePath + " " + arguments);
                        Process.Start(exePath, arguments);
                    }
                    catch (System.Exception exp)
                    {
                        Logger.Instance.I(logTag, "Click Exception=" + exp.Message, exp);
                    }
                };
                menu.Items.Add(item);
            }
            catch (System.Exception exp)
            {
                Logger.Instance.I(logTag, "CreateMenu() Exception=" + exp.Message, exp);
            }

            return menu;
        }
    }
}
