using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace SfxproSetup
{
  // ติดตั้ง/อัปเดต/ถอน panel ให้ผู้ใช้คนนี้ ไม่ต้องใช้สิทธิ์แอดมิน
  class Installer {
    readonly string packaged, installed, transcriber;

    /// <summary>
    /// packaged: the panel folder beside the program; installed: the same folder under the user's
    /// CEP extensions; transcriber: the subtitle tab's Python and models.
    /// </summary>
    public Installer(string packaged, string installed, string transcriber) {
      this.packaged = packaged; this.installed = installed; this.transcriber = transcriber;
    }

    public string PackagedVersion { get { return ReadVersion(packaged); } }

    // null: not installed; "dev": a developer's folder linked into place.
    public string InstalledVersion {
      get { return !Directory.Exists(installed) ? null : Linked ? "dev" : ReadVersion(installed); }
    }

    bool Linked { get { return (File.GetAttributes(installed) & FileAttributes.ReparsePoint) != 0; } }

    // null without a manifest: while Install copies, the folder exists before its manifest does.
    static string ReadVersion(string dir) {
      var manifest = Path.Combine(dir, "CSXS", "manifest.xml");
      if (!File.Exists(manifest)) return null;
      var doc = new XmlDocument();
      doc.Load(manifest);
      return doc.DocumentElement.GetAttribute("ExtensionBundleVersion");
    }

    public bool HasTranscriber { get { return Directory.Exists(transcriber); } }

    // ลบของเก่าทิ้งทั้งโฟลเดอร์ก่อน แล้วคัดลอกใหม่ทั้งหมด ไม่ให้มีไฟล์ค้างจากเวอร์ชันเก่า
    public void Install(Action<int, string> progress) {
      var files = Directory.GetFiles(packaged, "*", SearchOption.AllDirectories);
      progress(0, "กำลังคัดลอกไฟล์…");
      if (Directory.Exists(installed)) Directory.Delete(installed, true);
      for (int i = 0; i < files.Length; i++) {
        var to = Path.Combine(installed, files[i].Substring(packaged.Length).TrimStart(Path.DirectorySeparatorChar));
        Directory.CreateDirectory(Path.GetDirectoryName(to));
        File.Copy(files[i], to);
        progress((i + 1) * 100 / files.Length, "กำลังคัดลอกไฟล์…");
      }
    }

    // ลบเฉพาะที่มีอยู่ ไม่แตะลิงก์ dev และไม่แตะโฟลเดอร์เสียงของผู้ใช้
    public void Uninstall(bool dropTranscriber) {
      if (Directory.Exists(installed) && !Linked) Directory.Delete(installed, true);
      if (dropTranscriber && HasTranscriber) Directory.Delete(transcriber, true);
    }

    public static bool PremiereRunning() {
      return Process.GetProcessesByName("Adobe Premiere Pro").Length > 0;
    }
  }
}
