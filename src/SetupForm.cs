/*
 * Runs the single-window SFXPRO installer UI on top of an Installer and Options passed in by the
 * caller. Versions from the Installer decide a string state that drives both the main button's
 * caption and what OnPaint draws in the status card. Install and uninstall run synchronously on
 * the UI thread; progress callbacks and a two-second Premiere poll set fields and repaint. All
 * drawing uses 96-dpi coordinates scaled by S, while child buttons get pre-scaled Bounds.
 * SaveSnapshot forces a given state and renders the form and its buttons into a PNG without
 * showing the window.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SfxproSetup
{
  // หน้าต่างเดี่ยว: ไอคอน+ชื่อ, การ์ดบอกสถานะ, แถบความคืบหน้า, ปุ่ม. ไม่มี wizard
  class SetupForm : Form {
    readonly Installer inst;
    readonly Options opt;
    /// <summary>
    /// state holds one of "fresh", "same", "update", "done", "removed" or "error"; message is only
    /// drawn in "error", and progressText only while the bar is visible.
    /// </summary>
    string state = "fresh", message = "", progressText = "";
    /// <summary>
    /// -1 hides the progress bar; 0 to 100 is the percent drawn.
    /// </summary>
    int progress = -1;
    bool premiere;
    PillButton main;
    PillButton remove;
    Timer premiereTimer;
    /// <summary>
    /// DPI scale factor relative to 96 dpi, never below 1.
    /// </summary>
    float S = 1f;

    /// <summary>
    /// Math.Round uses banker's rounding, so with S=1.25, Px(46) is 57.5 and becomes 58.
    /// </summary>
    int Px(int v) { return (int)Math.Round(v * S); }
    Rectangle Sc(int x, int y, int w, int h) { return new Rectangle(Px(x), Px(y), Px(w), Px(h)); }

    public SetupForm(Installer inst, Options opt) {
      this.inst = inst; this.opt = opt;
      Text = "SFXPRO Setup"; FormBorderStyle = FormBorderStyle.FixedSingle;
      MaximizeBox = false; StartPosition = FormStartPosition.CenterScreen;
      BackColor = Theme.Bg; DoubleBuffered = true;
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;          // ใช้พิกเซลจริงเสมอ
      // At 144 dpi S becomes 1.5, so the client area below is 780 by 570 pixels.
      using (var probe = CreateGraphics()) S = Math.Max(1f, probe.DpiX / 96f);
      ClientSize = new Size(Px(520), Px(380));
      try { Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch {}

      main = new PillButton("ติดตั้ง", true);
      main.DpiScale = S;
      // Child controls ignore the Graphics scale used in OnPaint, so their bounds are scaled here
      // via Sc instead.
      main.Bounds = Sc(300, 312, 192, 46);
      main.Click += (s, e) => OnMain();
      remove = new PillButton("ถอนการติดตั้ง", false);
      remove.DpiScale = S;
      remove.Bounds = Sc(28, 316, 140, 38);
      remove.Click += (s, e) => OnRemove();
      Controls.Add(main); Controls.Add(remove);

      premiere = Installer.PremiereRunning();
      RefreshState();
      // The removal prompt waits until the form is shown so its message boxes have a visible
      // owner.
      if (opt.Uninstall) Shown += (s, e) => OnRemove();
      // Premiere เปิด/ปิด เปลี่ยนตอนเปิดหน้าค้างไว้ — ติ๊ก 2 วิแล้ว repaint ถ้าเปลี่ยน
      premiereTimer = new Timer();
      premiereTimer.Interval = 2000;
      // Repaints only when the Premiere state actually changes, so the warning line appears or
      // disappears without a repaint on every tick.
      premiereTimer.Tick += (s, e) => { var p = Installer.PremiereRunning();
        if (p != premiere) { premiere = p; Invalidate(); } };
      premiereTimer.Start();
    }

    void RefreshState() {
      var iv = inst.InstalledVersion; var pv = inst.PackagedVersion;
      // A null installed version means nothing is installed; an equal version means a reinstall;
      // any other value, "dev" included, counts as an update.
      state = iv == null ? "fresh" : (iv == pv ? "same" : "update");
      main.Text = state == "fresh" ? "ติดตั้ง"
                : state == "update" ? "อัปเดตเป็น " + pv : "ติดตั้งซ้ำ";
      // For "dev" the main button is disabled, and remove is offered only for a real installed
      // version.
      main.Enabled = iv != "dev";
      SetRemove(iv != null && iv != "dev");
      Invalidate();
    }

    void OnMain() {
      // After a finished install or removal the main button's caption reads "close", so it just
      // closes the form.
      if (state == "done" || state == "removed") { Close(); return; }
      main.Enabled = false; SetRemove(false); progress = 0; progressText = ""; Invalidate();
      try {
        // Install runs on the UI thread, so the callback forces an immediate paint and pumps
        // messages to keep the window responsive while files are copied.
        inst.Install((pct, t) => { progress = pct; progressText = t; Invalidate(); this.Update(); Application.DoEvents(); });
        state = "done"; main.Text = "ปิด";
      } catch (System.IO.IOException e) {
        Fail("คัดลอกไฟล์ไม่ได้ ไฟล์อาจถูกใช้อยู่ ปิด Premiere Pro แล้วกดลองอีกครั้ง\n(" + e.Message + ")");
      } catch (UnauthorizedAccessException e) {
        Fail("ไม่มีสิทธิ์เขียนไฟล์ ลองปิดโปรแกรมแอนตี้ไวรัสชั่วคราว หรือใช้ Backup install\\Install.bat\n(" + e.Message + ")");
      } catch (Exception e) { Fail(e.Message); }
      // Reached after success and after any caught failure: the bar is hidden and the button
      // re-enabled as either "close" or "retry", while the remove button stays hidden.
      progress = -1; main.Enabled = true; Invalidate();
    }

    bool removeShown;
    void SetRemove(bool v) { removeShown = v; remove.Visible = v; }

    void Fail(string text) { state = "error"; message = text; main.Text = "ลองอีกครั้ง"; }

    [System.Runtime.InteropServices.DllImport("dwmapi.dll", PreserveSig = true)]
    static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int value, int size);
    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated(e);
      int on = 1;                                                       // แถบ title มืด ให้เข้าธีม
      // Attribute 19 is tried only when the call with 20 returns a nonzero HRESULT; any exception,
      // such as a missing DLL, is swallowed so the window still opens.
      try { if (DwmSetWindowAttribute(Handle, 20, ref on, 4) != 0) DwmSetWindowAttribute(Handle, 19, ref on, 4); } catch {}
    }

    void OnRemove() {
      // Does nothing when nothing is installed, unless the form was launched in uninstall mode.
      if (inst.InstalledVersion == null && !opt.Uninstall) return;
      if (MessageBox.Show(this, "ถอน SFXPRO ออกจากเครื่องนี้?\n\nไฟล์เสียงของคุณจะไม่ถูกลบ",
        "SFXPRO", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
      bool dropTranscriber = false;
      // The second question is asked only if the installer reports a transcriber; otherwise it is
      // kept.
      if (inst.HasTranscriber)
        dropTranscriber = MessageBox.Show(this, "ลบตัวถอดเสียงของแท็บซับด้วยไหม? (Python และโมเดล หลาย GB)\n\nเลือก No ถ้าจะติดตั้ง SFXPRO กลับมาใช้อีก", "SFXPRO", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
      // On failure the state becomes "error" but the main caption is left unchanged.
      try { inst.Uninstall(dropTranscriber); state = "removed"; main.Text = "ปิด"; main.Enabled = true; SetRemove(false); }
      catch (Exception e) { state = "error"; message = e.Message; }
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e) {
      var g = e.Graphics;
      g.SmoothingMode = SmoothingMode.AntiAlias;
      g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
      g.ScaleTransform(S, S);                                           // พิกัดทั้งหมดด้านล่างคิดที่ 96dpi
      // แสงแดงเบลอ มุมซ้ายบน
      using (var path = new GraphicsPath()) {
        // The ellipse extends past the top-left corner, so only its lower-right part shows as a
        // glow.
        path.AddEllipse(-120, -170, 520, 320);
        using (var pg = new PathGradientBrush(path)) {
          pg.CenterColor = Color.FromArgb(70, Theme.Red);
          pg.SurroundColors = new[] { Color.FromArgb(0, Theme.Red) };
          g.FillPath(pg, path);
        }
      }
      // โลโก้ glyph + ชื่อ
      var box = new Rectangle(28, 30, 52, 52);
      using (var p = PillButton.Round(box, 14))
      using (var red = new SolidBrush(Theme.Red)) g.FillPath(red, p);
      using (var d = new SolidBrush(Color.White))
        foreach (var x in new[] { 14, 26, 18, 30, 12 }) {
          // Five bars are drawn 7 units apart, with the offset taken from each height's position
          // in the list; each is centred on box.Y+26, e.g. height 26 at offset 7 spans y 43 to 69.
          var b = new Rectangle(box.X + 10 + (x == 14 ? 0 : (Array.IndexOf(new[] {26,18,30,12},x)+1)*7), box.Y + 26 - x / 2, 4, x);
          using (var p = PillButton.Round(b, 2)) g.FillPath(d, p);
        }
      using (var f = Fonts.Get("ExtraBold", 24f))
      using (var fd = Fonts.Get("", 10.5f))
      using (var text = new SolidBrush(Theme.Text))
      using (var dim = new SolidBrush(Theme.Dim)) {
        g.DrawString("SFXPRO", f, text, 92, 24);
        g.DrawString("แผงช่วยตัดต่อเสียงสำหรับ Premiere Pro", fd, dim, 95, 64);
      }

      // การ์ดสถานะ
      var card = new Rectangle(28, 112, 464, 176);
      using (var p = PillButton.Round(card, 16)) {
        using (var cardBrush = new SolidBrush(Theme.Card)) g.FillPath(cardBrush, p);
        using (var edge = new Pen(Theme.Edge)) g.DrawPath(edge, p); }
      int L = card.X + 22, Y = card.Y + 18;
      using (var fh = Fonts.Get("SemiBold", 14f))
      using (var f = Fonts.Get("", 10.5f))
      using (var fs = Fonts.Get("", 9.5f))
      using (var text = new SolidBrush(Theme.Text))
      using (var dim = new SolidBrush(Theme.Dim))
      using (var warn = new SolidBrush(Theme.Warn))
      using (var ok = new SolidBrush(Theme.Ok)) {
        var iv = inst.InstalledVersion; var pv = inst.PackagedVersion;
        if (state == "done") {
          g.DrawString("✓  ติดตั้งเสร็จแล้ว", fh, ok, L, Y);
          string[] steps = { "1   ปิด Premiere Pro ให้สนิท แล้วเปิดใหม่",
                             "2   ไปที่ Window › Extensions › SFXPRO",
                             "3   กด + แล้วเลือกโฟลเดอร์เสียงของคุณ" };
          for (int i = 0; i < steps.Length; i++)
            g.DrawString(steps[i], f, text, L, Y + 40 + i * 30);
        } else if (state == "removed") {
          g.DrawString("ถอนการติดตั้งแล้ว", fh, text, L, Y);
          g.DrawString("ปิดแล้วเปิด Premiere Pro ใหม่ เมนู SFXPRO จะหายไป", f, dim, L, Y + 40);
          g.DrawString("ไฟล์เสียงในเครื่องของคุณไม่ได้ถูกลบ", f, dim, L, Y + 70);
        } else if (state == "error") {
          g.DrawString("ติดตั้งไม่สำเร็จ", fh, warn, L, Y);
          g.DrawString(message, fs, dim, new RectangleF(L, Y + 40, card.Width - 44, 100));
        } else {
          // Heading for "fresh", "same" and "update"; "dev" is checked before the update text
          // because "dev" also yields the "update" state.
          g.DrawString(iv == null ? "พร้อมติดตั้ง" : iv == "dev" ? "เครื่องนักพัฒนา"
            : state == "update" ? "มีเวอร์ชันใหม่" : "ติดตั้งแล้ว", fh, text, L, Y);
          Row(g, f, dim, text, L, Y + 44, "เวอร์ชันในตัวติดตั้ง", pv);
          Row(g, f, dim, text, L, Y + 72, "ในเครื่องตอนนี้",
            iv == null ? "ยังไม่มี" : iv == "dev" ? "ลิงก์ไปที่โปรเจกต์ (ไม่แตะ)" : iv);
          Row(g, f, dim, text, L, Y + 100, "ไม่ต้องใช้สิทธิ์แอดมิน", "ติดตั้งให้ผู้ใช้นี้");
          if (progress >= 0) {
            var bar = new Rectangle(L, Y + 132, card.Width - 44, 6);
            using (var p = PillButton.Round(bar, 3))
            using (var track = new SolidBrush(Theme.Edge)) g.FillPath(track, p);
            // The bar is 420 wide, so at 62 percent the fill is 420*62/100 = 260; at 0 it is held
            // at 6 so the rounded end still draws.
            var fill = new Rectangle(bar.X, bar.Y, Math.Max(6, bar.Width * progress / 100), 6);
            using (var p = PillButton.Round(fill, 3))
            using (var red = new SolidBrush(Theme.Red)) g.FillPath(red, p);
            g.DrawString(progressText, fs, dim, L, Y + 140);
          }
        }
        // The Premiere warning is drawn below the card in every state except "done" and "removed".
        if (premiere && state != "done" && state != "removed")
          using (var f2 = Fonts.Get("", 9.5f))
            g.DrawString("● Premiere Pro เปิดอยู่ ติดตั้งได้ แต่ต้องปิดแล้วเปิดใหม่หลังติดตั้ง", f2, warn, 28, 292);
      }
      base.OnPaint(e);
    }

    /// <summary>
    /// Calls the protected Control.OnPaint through reflection with the caller's Graphics and a clip
    /// covering the whole control; the caller's translation positions it.
    /// </summary>
    static void PaintChild(Control c, Graphics g) {
      var mi = typeof(Control).GetMethod("OnPaint",
        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
      mi.Invoke(c, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, c.Width, c.Height)) });
    }

    static void Row(Graphics g, Font f, Brush label, Brush value, int x, int y, string a, string b) {
      g.DrawString(a, f, label, x, y);
      using (var fmt = new StringFormat()) { fmt.Alignment = StringAlignment.Far;
        // The value is right-aligned in a 420-wide box, so with x = card.X+22 its right edge lines
        // up with the progress bar's.
        g.DrawString(b, f, value, new RectangleF(x, y, 420, 26), fmt); }
    }

    // วาดหน้าตามสถานะที่ระบุ แล้วบันทึกเป็นไฟล์ PNG
    public void SaveSnapshot(string path, string st) {
      // Each st value sets the same fields a real transition would; an unrecognised st leaves the
      // current state as it is.
      if (st == "done") { state = "done"; main.Text = "ปิด"; SetRemove(false); }
      else if (st == "removed") { state = "removed"; main.Text = "ปิด"; SetRemove(false); }
      else if (st == "error") { Fail("คัดลอกไฟล์ไม่ได้ ไฟล์อาจถูกใช้อยู่ ปิด Premiere Pro แล้วกดลองอีกครั้ง"); }
      else if (st == "progress") { progress = 62; progressText = "กำลังคัดลอกไฟล์…"; main.Enabled = false; SetRemove(false); }
      else if (st == "premiere") { premiere = true; }
      else if (st == "update") { state = "update"; main.Text = "อัปเดตเป็น " + inst.PackagedVersion; SetRemove(true); }
      // ClientSize is already in device pixels; OnPaint applies the S scale itself.
      using (var bmp = new Bitmap(ClientSize.Width, ClientSize.Height)) {
        using (var g = Graphics.FromImage(bmp)) {
          g.Clear(BackColor);
          OnPaint(new PaintEventArgs(g, this.ClientRectangle));
          // Button bounds are device pixels, so the scale left by OnPaint must be cleared before
          // the children are drawn.
          g.ResetTransform();
          foreach (Control c in this.Controls) {
            // The form may never be shown here, and Visible on a child reports false while its
            // parent is hidden, so the removeShown flag decides instead.
            if (c == this.remove && !removeShown) continue;               // ไม่มี remove = ไม่มีปุ่ม
            g.TranslateTransform(c.Left, c.Top); PaintChild(c, g); g.ResetTransform(); // วาดปุ่มแต่ละตัว
          }
        }
        bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
      }
    }
  }
}
