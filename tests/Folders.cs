using System;
using System.Diagnostics;
using System.IO;

namespace SfxproSetup.Tests
{
  // Temporary stand-ins for the packaged panel, the CEP extensions folder and the transcriber.
  class Folders : IDisposable {
    readonly string root = Path.Combine(Path.GetTempPath(), "sfxpro-test-" + Path.GetRandomFileName());
    public string Packaged { get { return Path.Combine(root, "package"); } }
    public string Installed { get { return Path.Combine(root, "extensions", "panel"); } }
    public string Transcriber { get { return Path.Combine(root, "transcriber"); } }
    public string Under(string name) { return Path.Combine(root, name); }
    public Installer Installer { get { return new Installer(Packaged, Installed, Transcriber); } }

    // A panel folder with its manifest and the named files.
    public static void Panel(string dir, string version, params string[] files) {
      Directory.CreateDirectory(Path.Combine(dir, "CSXS"));
      File.WriteAllText(Path.Combine(dir, "CSXS", "manifest.xml"),
        "<ExtensionManifest ExtensionBundleVersion=\"" + version + "\" />");
      foreach (var f in files) {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f)));
        File.WriteAllText(Path.Combine(dir, f), f);
      }
    }

    // Links a developer's folder into the installed place, as a dev install does.
    public string LinkDev() {
      var dev = Under("dev");
      Panel(dev, "9.9", "index.html");
      Directory.CreateDirectory(Path.GetDirectoryName(Installed));
      Process.Start("ln", "-s \"" + dev + "\" \"" + Installed + "\"").WaitForExit();
      return dev;
    }

    public void Dispose() { if (Directory.Exists(root)) Directory.Delete(root, true); }
  }
}
