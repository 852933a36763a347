// Does Explorer's part for a try: hands the selected files to the extension, lists its menu and
// clicks the item whose number is read from standard input.
using System;
using System.Windows.Forms;
using PEShellExt;

namespace ExplorerHost
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            ContextMenuStrip menu = new PeContextMenuExtension().QueryContextMenu(args);
            if (menu == null)
            {
                Console.WriteLine("No menu for this selection.");
                return;
            }

            for (int i = 0; i < menu.Items.Count; i++)
            {
                Console.WriteLine((i + 1) + ". " + menu.Items[i].Text);
            }
            Console.Write("Item number: ");
            menu.Items[int.Parse(Console.ReadLine()) - 1].PerformClick();
        }
    }
}
