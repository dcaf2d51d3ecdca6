using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SfxproSetup.Tests
{
  public class InstallerTests : System.IDisposable {
    readonly Folders dirs = new Folders();
    public void Dispose() { dirs.Dispose(); }

    [Fact]
    public void FreshInstallCopiesThePackageAndReportsProgressTo100() {
      Folders.Panel(dirs.Packaged, "2.0", "index.html", "js/main.js");
      var seen = new List<int>();
      dirs.Installer.Install((pct, text) => seen.Add(pct));
      Assert.Equal("2.0", dirs.Installer.InstalledVersion);
      Assert.Equal("js/main.js", File.ReadAllText(Path.Combine(dirs.Installed, "js", "main.js")));
      Assert.Equal(seen.OrderBy(p => p), seen);
      Assert.Equal(100, seen.Last());
    }

    [Fact]
    public void UpdateLeavesTheNewVersionAndNoStaleFile() {
      Folders.Panel(dirs.Packaged, "2.0", "index.html");
      Folders.Panel(dirs.Installed, "1.0", "index.html", "old.js");
      dirs.Installer.Install((pct, text) => {});
      Assert.Equal("2.0", dirs.Installer.InstalledVersion);
      Assert.False(File.Exists(Path.Combine(dirs.Installed, "old.js")));
    }

    [Fact]
    public void LinkedFolderReadsDevAndUninstallLeavesItAndItsTarget() {
      var dev = dirs.LinkDev();
      Assert.Equal("dev", dirs.Installer.InstalledVersion);
      dirs.Installer.Uninstall(false);
      Assert.Equal("dev", dirs.Installer.InstalledVersion);
      Assert.True(File.Exists(Path.Combine(dev, "index.html")));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void UninstallDropsTheTranscriberOnlyWhenAskedAndKeepsTheSounds(bool dropTranscriber) {
      Folders.Panel(dirs.Installed, "1.0", "index.html");
      Directory.CreateDirectory(dirs.Transcriber);
      Directory.CreateDirectory(dirs.Under("sounds"));
      dirs.Installer.Uninstall(dropTranscriber);
      Assert.Null(dirs.Installer.InstalledVersion);
      Assert.Equal(!dropTranscriber, dirs.Installer.HasTranscriber);
      Assert.True(Directory.Exists(dirs.Under("sounds")));
    }

    [Fact]
    public void UninstallWithNothingInstalledSucceeds() {
      dirs.Installer.Uninstall(true);
      Assert.Null(dirs.Installer.InstalledVersion);
    }
  }
}
