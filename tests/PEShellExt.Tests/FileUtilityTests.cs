/*
 * Checks FileUtility.GetAvailableName on an existing directory given with a trailing separator.
 * The name it offers sits in the same parent with (1) appended, not inside the directory. Each run
 * uses a fresh temp folder.
 */
using System;
using System.IO;
using PEAddInDeployment.Compacts.Utilities;
using Xunit;

namespace PEShellExt.Tests
{
    public class FileUtilityTests
    {
        [Fact]
        public void AvailableDirectoryNameWithTrailingSeparatorIsBesideIt()
        {
            string parent = Path.Combine(Path.GetTempPath(), "peshellext-" + Guid.NewGuid().ToString("N"));
            string tools = Directory.CreateDirectory(Path.Combine(parent, "Tools")).FullName;

            string available = FileUtility.GetAvailableName(tools + Path.DirectorySeparatorChar, FileType.Directory);

            Assert.Equal(Path.Combine(parent, "Tools(1)"), available);
            Directory.Delete(parent, true);
        }
    }
}
