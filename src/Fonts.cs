using System.Drawing;

namespace SfxproSetup
{
  // ฟอนต์ที่อ่านไทยได้ ขนาดคิดที่ 96dpi
  static class Fonts {
    // Tried in order: the family with its own weight faces, then Windows' and Debian's Thai faces.
    static readonly string[] Families = { "Noto Sans Thai", "Leelawadee UI", "Loma" };

    /// <summary>
    /// A new font for each call; the caller disposes it. The size is in points at 96 dpi, made in
    /// pixels so that only the caller's scale transform enlarges it.
    /// </summary>
    public static Font Get(string weight, float size) {
      float px = size * 96f / 72f;
      if (weight != "") {
        var face = Find(Families[0] + " " + weight, FontStyle.Regular, px);
        if (face != null) return face;
      }
      var style = weight == "" ? FontStyle.Regular : FontStyle.Bold;
      foreach (var name in Families) {
        var f = Find(name, style, px);
        if (f != null) return f;
      }
      return new Font(FontFamily.GenericSansSerif, px, style, GraphicsUnit.Pixel);
    }

    // A missing family comes back under another name, so only an exact match counts.
    static Font Find(string name, FontStyle style, float px) {
      var f = new Font(name, px, style, GraphicsUnit.Pixel);
      if (f.Name == name) return f;
      f.Dispose(); return null;
    }
  }
}
