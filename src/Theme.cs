using System.Drawing;

namespace SfxproSetup
{
  // สีของหน้าต่าง: พื้นมืด การ์ดสว่างขึ้นนิด แดงประจำแบรนด์
  static class Theme {
    public static readonly Color Bg = Color.FromArgb(17, 17, 21);
    public static readonly Color Card = Color.FromArgb(28, 28, 34);
    public static readonly Color Edge = Color.FromArgb(52, 52, 61);
    public static readonly Color Text = Color.FromArgb(242, 242, 245);
    public static readonly Color Dim = Color.FromArgb(150, 150, 160);
    public static readonly Color Red = Color.FromArgb(229, 38, 47);
    public static readonly Color Warn = Color.FromArgb(245, 166, 35);
    public static readonly Color Ok = Color.FromArgb(52, 199, 89);
  }
}
