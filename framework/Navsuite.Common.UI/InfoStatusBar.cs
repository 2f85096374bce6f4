using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
	/// <summary>
	/// A status bar that draws its panels itself: each panel's text in the bar's string format
	/// and a border around it. A text of two lines is drawn smaller, to fit.
	/// </summary>
	public class InfoStatusBar : StatusBar
	{
		public Color BorderColor { get; set; }
		public StringAlignment LineAlignment { get; set; }
		public StringAlignment StringAlignment { get; set; }
		public StringFormatFlags StringFormatFlags { get; set; }
		public StringTrimming StringTrimming { get; set; }

		public InfoStatusBar()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			using (StringFormat format = new StringFormat(StringFormatFlags))
			using (Font small = new Font(Font.FontFamily, Font.Size * 0.75f, Font.Style))
			using (Brush text = new SolidBrush(ForeColor))
			using (Pen border = new Pen(BorderColor))
			{
				format.Alignment = StringAlignment;
				format.LineAlignment = LineAlignment;
				format.Trimming = StringTrimming;
				int x = 0;
				foreach (StatusBarPanel panel in Panels)
				{
					int width = panel.AutoSize == StatusBarPanelAutoSize.Spring ? Width - x : panel.Width;
					Rectangle r = new Rectangle(x, 0, width - 1, Height - 1);
					e.Graphics.DrawString(panel.Text, panel.Text.Contains("\n") ? small : Font, text, Rectangle.Inflate(r, -3, 0), format);
					e.Graphics.DrawRectangle(border, r);
					x += width;
				}
			}
		}
	}
}
