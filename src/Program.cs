using System;
using System.IO;
using System.Windows.Forms;

namespace SfxproSetup
{
  // ตัวเลือกจากบรรทัดคำสั่ง: /uninstall, /snapshot FILE STATE
  class Options {
    public bool Uninstall;
    public string SnapshotPath, SnapshotState;

    public static Options Parse(string[] args) {
      var o = new Options();
      for (int i = 0; i < args.Length; i++) {
        var a = args[i].ToLowerInvariant();
        if (a == "/uninstall") o.Uninstall = true;
        else if (a == "/snapshot" && i + 2 < args.Length) { o.SnapshotPath = args[++i]; o.SnapshotState = args[++i]; }
      }
      return o;
    }
  }

  static class Program {
    const string Panel = "com.sfxpro.panel";

    [STAThread]
    static void Main(string[] args) {
      var opt = Options.Parse(args);
      Application.EnableVisualStyles();
      var inst = new Installer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Panel),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Adobe", "CEP", "extensions", Panel),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sfxpro-transcriber"));
      using (var form = new SetupForm(inst, opt)) {
        // /snapshot วาดหน้าลงไฟล์แล้วออก ไม่เปิดหน้าต่าง
        if (opt.SnapshotPath != null) form.SaveSnapshot(opt.SnapshotPath, opt.SnapshotState);
        else Application.Run(form);
      }
    }
  }
}
