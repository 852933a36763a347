/*
 * Shell context-menu handler exposed as a COM class for all files. It decides whether to show a
 * menu, and builds it, by handing the selected paths to ShellBussnissManager.Instance. The
 * constructor sets the shared Logger switches to file-only output. Each entry point logs and turns
 * exceptions into a hidden or empty menu instead of letting them reach the shell.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PEShellBase.SharpShell.Attributes;
using PEShellBase.SharpShell.SharpContextMenu;
using PEShellExt.Manager;
using PEAddInDeployment.Compacts.Utilities;

namespace PEShellExt
{
    [ComVisible(true)]
    [Guid("098A124A-AA1C-38C8-A65E-D1199A14516A")]
    [COMServerAssociation(AssociationType.AllFiles, new string[] { ".*" })]

    public class PeContextMenuExtension : SharpContextMenu
    {
        private static readonly string logTag = "PeContextMenuExtension";
        private readonly ShellBussnissManager shellBussnissManager;

        public PeContextMenuExtension()
        {
            try
            {
                // These are static switches on Logger, so they change all logging in the process
                // from here on.
                Logger.NeedConsoleOutput = false;
                Logger.NeedFileOutput = true;

                Logger.Instance.I(logTag, "Constructor ====================");

                // If this throws, the field stays null and the exception is logged; later calls
                // then throw inside their own try blocks, which turn that into false or an empty
                // menu.
                this.shellBussnissManager = ShellBussnissManager.Instance;

                Logger.Instance.I(logTag, "shellBussnissManager == null: " + (this.shellBussnissManager == null));
            }
            catch (System.Exception ex)
            {
                Logger.Instance.W("PeContextMenuExtension Init Exception", ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Determines whether this instance can show the context menu, given the specified selected file list.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can show the specified menu; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanShowMenu()
        {
            try
            {
                Logger.Instance.I(logTag, "CanShowMenu() ====================");

                // The selected paths are copied into a new list, so the manager receives its own
                // collection.
                bool isShow = shellBussnissManager.CanShowMenu(new List<string>(this.SelectedItemPaths));
                Logger.Instance.I(logTag, "CanShowMenu() is : " + isShow.ToString());

                return isShow;

            }
            catch (Exception exp)
            {
                // Errors are logged at info level with the exception attached, and the menu is
                // hidden.
                Logger.Instance.I(logTag, "CanShowMenu()  Exception=" + exp.Message, exp);
                return false;
            }
        }

        /// <summary>
        /// Creates the context menu. This can be a single menu item or a tree of them.
        /// </summary>
        /// <returns>
        /// The context menu for the shell context menu.
        /// </returns>
        protected override ContextMenuStrip CreateMenu()
        {
            try
            {
                Logger.Instance.I(logTag, "CreateMenu() ====================");

                // The manager's check runs again here for the same selection; when it says no, an
                // empty menu is returned.
                if (!CanShowMenu())
                {
                    Logger.Instance.I(logTag, "CreateMenu(): CanShowMenu is false!");
                    return new ContextMenuStrip();
                }

                ContextMenuStrip csMenu = this.shellBussnissManager.CreateMenu(new List<string>(this.SelectedItemPaths));

                Logger.Instance.I(logTag, "CreateMenu()  items count : " + csMenu.Items.Count);

                return csMenu;

            }
            catch (System.Exception exp)
            {
                Logger.Instance.I(logTag, "CreateMenu()  Exception=" + exp.Message, exp);
                return new ContextMenuStrip();
            }
        }
    }
}
