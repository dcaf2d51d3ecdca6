using System.Drawing;
using Xunit;

namespace SfxproSetup.Tests
{
  public class FormTests {
    [Fact]
    public void OptionsReadUninstallAndSnapshot() {
      var o = Options.Parse(new[] { "/uninstall", "/snapshot", "out.png", "done" });
      Assert.True(o.Uninstall);
      Assert.Equal("out.png", o.SnapshotPath);
      Assert.Equal("done", o.SnapshotState);
      o = Options.Parse(new string[0]);
      Assert.False(o.Uninstall);
      Assert.Null(o.SnapshotPath);
    }

    // The main button is the form's first control.
    [Theory]
    [InlineData(null, "ติดตั้ง", true)]
    [InlineData("1.0", "อัปเดตเป็น 2.0", true)]
    [InlineData("2.0", "ติดตั้งซ้ำ", true)]
    [InlineData("dev", "อัปเดตเป็น 2.0", false)]
    public void MainButtonFollowsTheInstalledVersion(string installed, string text, bool enabled) {
      using (var dirs = new Folders()) {
        Folders.Panel(dirs.Packaged, "2.0");
        if (installed == "dev") dirs.LinkDev();
        else if (installed != null) Folders.Panel(dirs.Installed, installed);
        using (var form = new SetupForm(dirs.Installer, new Options())) {
          Assert.Equal(text, form.Controls[0].Text);
          Assert.Equal(enabled, form.Controls[0].Enabled);
        }
      }
    }

    [Fact]
    public void SnapshotWritesThePictureOfTheClientArea() {
      using (var dirs = new Folders()) {
        Folders.Panel(dirs.Packaged, "2.0");
        var png = dirs.Under("shot.png");
        using (var form = new SetupForm(dirs.Installer, new Options())) {
          form.SaveSnapshot(png, "update");
          using (var bmp = new Bitmap(png)) {
            Assert.Equal(form.ClientSize, bmp.Size);
            // The red main button is painted in its place.
            var main = form.Controls[0].Bounds;
            Assert.Equal(Theme.Red.ToArgb(), bmp.GetPixel(main.X + 8, main.Y + main.Height / 2).ToArgb());
          }
        }
      }
    }
  }
}
