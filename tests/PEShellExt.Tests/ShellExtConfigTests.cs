/*
 * Covers ShellExtConfig and ShellConfigManager against the registry and temp files. The tests
 * check saving and reading a product back, matching names and types without regard to case,
 * choosing the newest valid product, removing one product, rejecting bytes that are not XML, and
 * copying the newest product's files.
 */
using System.IO;
using System.Text;
using PEShellExt.Manager;
using Xunit;

namespace PEShellExt.Tests
{
    [Collection("Registry")]
    public class ShellExtConfigTests : RegistryFixture
    {
        [Fact]
        public void RegisteredProductReadsBackAndIsRemoved()
        {
            ExtInfos product = this.MakeProduct("Reader", 10);
            ShellExtConfig config = new ShellExtConfig();
            config.Update(product);
            Assert.True(ShellExtConfig.SaveToReg(config));

            ShellExtConfig read = ShellExtConfig.ReadFromReg();

            ExtInfos info = Assert.Single(read.Infos);
            Assert.Equal("Reader", info.ProductName);
            Assert.Equal("Pro", info.ProductType);
            Assert.Equal(product.ExePath, info.ExePath);
            Assert.Equal(product.ExtFiles, info.ExtFiles);
            // Exist and Remove match name and type whatever their case.
            Assert.True(read.Exist("READER", "pro"));
            read.Remove("reader", "PRO");
            Assert.False(read.Exist("Reader", "Pro"));
        }

        [Fact]
        public void NewestDropsMissingExeAndDuplicateProducts()
        {
            // Editor has the latest setup time, 30, but loses its program. READER/pro repeats
            // Reader/Pro with time 20.
            ExtInfos valid = this.MakeProduct("Reader", 10);
            ExtInfos missingExe = this.MakeProduct("Editor", 30);
            File.Delete(missingExe.ExePath);
            ExtInfos sameProduct = this.MakeProduct("READER", 20);
            sameProduct.ProductType = "pro";
            ShellExtConfig config = new ShellExtConfig();
            config.Infos.AddRange(new[] { missingExe, valid, sameProduct });

            // The result is the first-added Reader. The entry without a program and the later
            // duplicate are dropped from Infos, even though both have later setup times.
            Assert.Same(valid, config.GetNewestExtInfos());
            Assert.Single(config.Infos);
        }

        [Fact]
        public void NewestIsTheLatestSetupTime()
        {
            ExtInfos older = this.MakeProduct("Reader", 10);
            ExtInfos newer = this.MakeProduct("Writer", 20);
            ShellExtConfig config = new ShellExtConfig();
            config.Infos.AddRange(new[] { older, newer });

            // Setup time 20 beats 10.
            Assert.Same(newer, config.GetNewestExtInfos());
        }

        [Fact]
        public void RemoveInfoKeepsOtherProducts()
        {
            ExtInfos reader = this.MakeProduct("Reader", 10);
            ExtInfos writer = this.MakeProduct("Writer", 20);
            ShellExtConfig config = new ShellExtConfig();
            config.Infos.AddRange(new[] { reader, writer });
            ShellExtConfig.SaveToReg(config);

            // RemoveInfo reports success, and the registry config read back afterwards holds only
            // Writer.
            Assert.True(new ShellConfigManager(this.TempDir).RemoveInfo(reader));

            Assert.Equal("Writer", Assert.Single(ShellExtConfig.ReadFromReg().Infos).ProductName);
        }

        [Fact]
        public void FromBytesRejectsBytesThatAreNotXml()
        {
            ShellExtConfig config;
            // Bytes that do not parse give false and leave the out value null.
            Assert.False(SerializerUtility.FromBytes(Encoding.UTF8.GetBytes("not xml"), out config));
            Assert.Null(config);
        }

        [Fact]
        public void UpdateFilesCopiesNewestProductFiles()
        {
            ExtInfos product = this.MakeProduct("Reader", 10);
            // A second file, the product's script, is listed so that copying more than one file is
            // checked.
            product.ExtFiles.Add(Path.Combine(this.TempDir, "Reader.sh"));
            ShellExtConfig config = new ShellExtConfig();
            config.Update(product);
            ShellExtConfig.SaveToReg(config);
            string target = Directory.CreateDirectory(Path.Combine(this.TempDir, "ext")).FullName;

            new ShellConfigManager(target).UpdateFiles();

            // Files land in the given folder under their own names, with their content intact.
            Assert.Equal("Reader", File.ReadAllText(Path.Combine(target, "ReaderExt.dat")));
            Assert.True(File.Exists(Path.Combine(target, "Reader.sh")));
        }
    }
}
