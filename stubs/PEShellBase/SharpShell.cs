// Stand-in for PEShellBase, the assembly that carries the SharpShell COM server Explorer loads.
// There is no COM and no Explorer here: only the members PEShellExt uses, and one public call,
// QueryContextMenu, that plays Explorer's side of the context-menu calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PEShellBase.SharpShell.Attributes
{
    public enum AssociationType
    {
        AllFiles
    }

    /// <summary>
    /// Names the file types the COM server is registered for; nothing registers it here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
            this.AssociationType = associationType;
            this.Associations = associations;
        }

        public AssociationType AssociationType { get; private set; }

        public string[] Associations { get; private set; }
    }
}

namespace PEShellBase.SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu
    {
        public IEnumerable<string> SelectedItemPaths { get; private set; }

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        /// <summary>
        /// Explorer's side: hands in the selection and asks for the menu; null when none is shown.
        /// </summary>
        public ContextMenuStrip QueryContextMenu(IEnumerable<string> selectedItemPaths)
        {
            this.SelectedItemPaths = selectedItemPaths;
            return this.CanShowMenu() ? this.CreateMenu() : null;
        }
    }
}
