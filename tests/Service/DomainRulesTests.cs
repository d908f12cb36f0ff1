using System;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Recognition;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// Rules of the service's own code that the scanning asset and the domain types let run.
    /// </summary>
    public class DomainRulesTests
    {
        /// <summary>
        /// Fixed kernel answers: each getter returns its field, empty unless set, and checkIfValid
        /// reports no error.
        /// </summary>
        private sealed class Kernel : ISystemInfoProvider
        {
            public string Host = "", Name = "", Release = "", Version = "", Description = "";
            public string getHostName() => Host;
            public string getKernelName() => Name;
            public string getKernelRelease() => Release;
            public string getKernelVersion() => Version;
            public string getDescription() => Description;
            public Exception checkIfValid() => null;
        }

        private static ScanningAsset Classify(Kernel kernel, ScanningAsset asset = null)
        {
            // The default starts as Windows with SSH set, so each case shows the classifier
            // overwrites both. A passed-in asset keeps whatever it already holds.
            asset ??= new ScanningAsset { AssetType = AssetTypes.Windows, SSH = true };
            UnixKernelClassifier.ApplyKernelInfo(kernel, asset);
            return asset;
        }

        /// <summary>
        /// Kernel names match by case: "darwin" gives Mac and "Darwin" falls through to Linux. The
        /// ELvmnix and esx release endings mark VMware, the xs…xen ending marks XenServer, and a
        /// plain el5xen stays Linux. A Mac OS X description wins over vmkernel.
        /// </summary>
        [Theory]
        [InlineData("Linux", "5.10.0-28-amd64", "Debian GNU/Linux 12", AssetTypes.Linux)]
        [InlineData("vmkernel", "", "", AssetTypes.VMware)]
        [InlineData("Linux", "2.4.21-47.0.1.ELvmnix", "", AssetTypes.VMware)]
        [InlineData("Linux", "2.6.18-53.1.13.el5.esx", "", AssetTypes.VMware)]
        [InlineData("Linux", "2.6.32.43-0.4.1.xs1.8.0.835.170778xen", "", AssetTypes.CitrixXenServer)]
        [InlineData("Linux", "2.6.18-92.el5xen", "", AssetTypes.Linux)]
        [InlineData("darwin", "", "", AssetTypes.Mac)]
        [InlineData("vmkernel", "x.esx", "Mac OS X 10.6", AssetTypes.Mac)]
        [InlineData("Darwin", "", "", AssetTypes.Linux)]
        public void KernelNameReleaseAndDescriptionClassifyTheAsset(string name, string release, string description, AssetTypes expected)
        {
            var asset = Classify(new Kernel { Name = name, Release = release, Description = description });

            Assert.Equal(expected, asset.AssetType);
            // SSH is cleared in every case, whatever type results.
            Assert.False(asset.SSH);
        }

        [Fact]
        public void KernelDetailsAddUpInTheDescriptionAndSunOsMarksSolaris()
        {
            var asset = Classify(new Kernel { Host = "host1", Name = "SunOS", Release = "5.10", Version = "Generic_147148-26", Description = "SunOS 5.10" });

            // Kernel, release and version each become a "Label: value" line joined by CRLF, with
            // the kernel description last.
            Assert.Equal("Kernel: SunOS\r\nRelease: 5.10\r\nVersion: Generic_147148-26\r\nSunOS 5.10", asset.Description);
            Assert.True(asset.IsSolaris);
            Assert.Equal("host1", asset.Hostname);
            // A hostname already on the asset is kept; the kernel's host only fills an empty one.
            Assert.Equal("known", Classify(new Kernel { Host = "host1" }, new ScanningAsset { Hostname = "known" }).Hostname);
        }

        /// <summary>
        /// The setters write back into this object so a test can read both values afterwards. A
        /// null locked means no lock is stated, and a null Record leaves the custom side out.
        /// </summary>
        private sealed class Field
        {
            public string Asset, Custom;
            public AssetCustom Record;

            public bool Replace(string newValue, bool? locked = null, bool allowedSource = false) =>
                new AssetCustomFieldReplacer("00:11:22:33:44:55", new ScanningAsset(), locked, newValue, Asset, Record?.Model,
                    v => Asset = v, v => Record.Model = v, "model", Record, () => allowedSource, new DateTimeService()).ReplaceWhenNeeded();
        }

        [Fact]
        public void RecognitionFillsAnEmptyAssetFieldButOverwritesOnlyForAnAllowedSource()
        {
            var field = new Field { Asset = "" };
            // An empty recognised value never counts as a change.
            Assert.False(field.Replace(""));
            Assert.True(field.Replace("Model A"));
            Assert.Equal("Model A", field.Asset);

            // Once the asset field is filled, a different value is refused unless the source is
            // allowed. Even an allowed source reports false when the value is already equal.
            Assert.False(field.Replace("Model B"));
            Assert.Equal("Model A", field.Asset);
            Assert.True(field.Replace("Model B", allowedSource: true));
            Assert.Equal("Model B", field.Asset);
            Assert.False(field.Replace("Model B", allowedSource: true));
        }

        [Fact]
        public void RecognitionRespectsTheCustomFieldLockAndStampsTheCustomChange()
        {
            var locked = new Field { Asset = "", Record = new AssetCustom { Model = "" } };
            // A locked custom field blocks even the filling of an empty asset field.
            Assert.False(locked.Replace("Model A", locked: true));
            Assert.Equal("", locked.Asset);

            var open = new Field { Asset = "", Record = new AssetCustom { Model = "" } };
            Assert.True(open.Replace("Model A", locked: false));
            Assert.Equal("Model A", open.Asset);
            Assert.Equal("Model A", open.Record.Model);
            // Lastchanged is stamped at the moment of the change, so it falls within the last
            // minute.
            Assert.True(open.Record.Lastchanged > DateTime.Now.AddMinutes(-1));

            var customAlreadySet = new Field { Asset = "Old", Record = new AssetCustom { Model = "Model A" } };
            // The asset value still changes and returns true, but a custom value that already
            // matches is neither rewritten nor stamped.
            Assert.True(customAlreadySet.Replace("Model A", allowedSource: true));
            Assert.Equal("Model A", customAlreadySet.Asset);
            Assert.Equal(default, customAlreadySet.Record.Lastchanged);
        }
    }
}
