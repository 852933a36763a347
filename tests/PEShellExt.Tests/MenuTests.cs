/*
 * Drives the menu as Explorer would, through QueryContextMenu, against a registry config set up by
 * RegistryFixture. Checks that the item starts the product with each selected path as one
 * argument, and that no menu appears without a product or a selection.
 */
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PEShellExt.Manager;
using Xunit;

namespace PEShellExt.Tests
{
    [Collection("Registry")]
    public class MenuTests : RegistryFixture
    {
        [Fact]
        public void MenuOpensSelectionWithProduct()
        {
            ShellExtConfig config = new ShellExtConfig();
            config.Update(this.MakeProduct("Reader", 10));
            ShellExtConfig.SaveToReg(config);
            string first = Path.Combine(this.TempDir, "a b.pdf");
            string second = Path.Combine(this.TempDir, "c.pdf");

            ContextMenuStrip menu = new PeContextMenuExtension().QueryContextMenu(new[] { first, second });

            ToolStripItem item = (ToolStripItem)Assert.Single(menu.Items);
            Assert.Equal("Open with Reader", item.Text);
            item.PerformClick();
            string argsFile = Path.Combine(this.TempDir, "args.txt");
            // The script runs as its own process. The test polls up to 100 times at 100 ms for
            // args.txt, then waits 200 ms more for the write to end.
            for (int i = 0; i < 100 && !File.Exists(argsFile); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(200);
            Assert.Equal(new[] { first, second }, File.ReadAllLines(argsFile));
        }

        [Fact]
        public void NoMenuWithoutProductOrSelection()
        {
            // The fixture cleared the Config value, so no product exists yet.
            Assert.Null(new PeContextMenuExtension().QueryContextMenu(new[] { this.TempDir }));

            ShellExtConfig config = new ShellExtConfig();
            config.Update(this.MakeProduct("Reader", 10));
            ShellExtConfig.SaveToReg(config);
            Assert.Null(new PeContextMenuExtension().QueryContextMenu(new string[0]));
        }
    }
}
