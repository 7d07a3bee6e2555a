/*
 * Draws a scrolling list of Tags rows, each two text lines high, with a status icon, a bold name,
 * the tag ID and a count. Painting drives the control: OnPaint sizes an off-screen bitmap, and
 * RecalcItems measures the row height and visible row count from the paint Graphics. When
 * m_scrollDirty is set, RecalcItems also pushes the list size into the embedded vertical scroll
 * bar. DrawItems then renders rows starting at the scroll value, and the bitmap is copied to the
 * screen. Clicks go through HitTest, which reuses the row metrics cached by the last paint; before
 * the first paint those are zero, so every click yields no selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Symbol.RFID3;
using MelnoNia.Components;

namespace MelnoNia.Controls
{
	/// <summary>
	/// TagListControl - a Little ListView Control with Icons
	/// </summary>
	public class TagListControl : System.Windows.Forms.Control
	{
		/// <summary>
		/// Layout and colour constants. Column values are pixel x offsets, and sizes are in pixels.
		/// </summary>
		private class Const
		{
			public const string FontName = "Arial";
			public const float FontSize = 8.0f;
			public const int IconSize = 13;
			public const int ColTag = 20, ColName = 20, ColCount = 230;
			public const int ScrollBarWidth = 15;
			public const int ProgressHeight = 8, ProgressWidth = 48;
			public static System.Drawing.Color ForeColor = System.Drawing.SystemColors.WindowText;
			public static System.Drawing.Color BackColor = System.Drawing.SystemColors.Window;
			public static System.Drawing.Color SelBackColor = System.Drawing.SystemColors.Highlight;
			public static System.Drawing.Color SelForeColor = System.Drawing.SystemColors.HighlightText;
			public static System.Drawing.Color ClosedForeColor = System.Drawing.Color.DarkGray;
			public static System.Drawing.Color AltBackColor = System.Drawing.Color.LightGray;
			public static System.Drawing.Color SepLine = System.Drawing.Color.DarkGray;
			public static System.Drawing.Color ProgressColor = System.Drawing.Color.Peru;
			public static System.Drawing.Color ProgressCompleteColor = System.Drawing.Color.Gray;
			public static System.Drawing.Color ProgressFrameColor = System.Drawing.Color.Gray;
		}

		/// <summary>
		/// Returns the Tags at the selected index, or null when the index is -1 (nothing selected).
		/// </summary>
		public Tags SelectedTag
		{
			get
			{
				if(m_selItem == -1)
					return null;

				return m_list[m_selItem];
			}
		}

		public int SelectedItem
		{
			get { return m_selItem; }
			// Out-of-range values and the current value are ignored, so this setter can't clear
			// the selection. Only a real change triggers a repaint.
			set
			{
				if (value >= 0  && value < m_list.Count && value != m_selItem)
				{
					m_selItem = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// m_list is the backing store and m_selItem indexes into it, with -1 meaning none.
		/// m_topItem is the list index shown in the first row; the visible count and the heights
		/// are cached by RecalcItems.
		/// </summary>
		private List<Tags> m_list;
		private int m_selItem = -1;
		private int m_topItem, m_visibleCount;
		private int m_itemHeight, m_textHeight;

		private System.Windows.Forms.VScrollBar m_scrollBar;
		private int m_scrollValue;
		/// <summary>
		/// Set whenever the item count changes, so the next paint re-syncs the scroll bar range.
		/// </summary>
		private bool m_scrollDirty = true;

		/// <summary>
		/// Off-screen buffer covering the whole client area left of the scroll bar.
		/// </summary>
		private System.Drawing.Bitmap m_bmp;
		private System.Drawing.Bitmap[] m_icons;
		private System.Drawing.Imaging.ImageAttributes m_iconAttributes;
		private System.Drawing.Font m_fontSummary, m_fontDetails;
		private System.Drawing.Pen m_penSep, m_penProgress;
		private System.Drawing.SolidBrush m_brushText, m_brushClosedText, m_brushSelText, m_brushSelBack, m_brushAltBack;
		private System.Drawing.SolidBrush m_brushProgress, m_brushProgressComplete;


		public TagListControl()
		{
			BackColor = Const.BackColor;
			ForeColor = Const.ForeColor;
			CreateGdiObjects();

			m_icons = new System.Drawing.Bitmap[3];
			m_icons[0] = Global.LoadImage("red_dot.bmp");
			m_icons[1] = Global.LoadImage("green_dot.gif");			
			m_icons[2] = Global.LoadImage("yellow_dot.bmp");

			m_iconAttributes = new System.Drawing.Imaging.ImageAttributes();
			// White pixels in the icon images are drawn transparent.
			m_iconAttributes.SetColorKey(Color.White, Color.White);

			m_list = new List<Tags>();

			m_scrollBar = new VScrollBar();
			// Scrolling only stores the new top index and repaints; row positions are worked out
			// at paint time.
			m_scrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
			Controls.Add(m_scrollBar);
		}

		/// <summary>
		/// No repaint happens here; the new row appears only after the next Invalidate.
		/// </summary>
		public void AddItem(Tags item)
		{
			m_list.Add(item);
			m_scrollDirty = true;
		}

		/// <summary>
		/// Keeps the selection on the same Tags. Removing the selected row clears it, and removing
		/// an earlier row shifts it down (selection 5, removed index 2, gives 4). An item not in
		/// the list gives idx -1 and leaves the selection unchanged.
		/// </summary>
		public void RemoveItem(Tags item)
		{
			int idx = m_list.IndexOf(item);
			m_list.Remove(item);
			if (idx == m_selItem)
				m_selItem = -1;
			else if (idx >= 0 && idx < m_selItem)
				m_selItem--;
			m_scrollDirty = true;
		}

		/// <summary>
		/// Returns the live list, not a copy; edits made through it don't set m_scrollDirty.
		/// </summary>
		public List<Tags> Items
		{
			get { return m_list; }
		}

		public void ClearList()
		{
			m_list.Clear();
			m_selItem = -1;
			m_scrollDirty = true;
			Invalidate();
		}

		/// <summary>
		/// Besides jumping back to the first row, this also clears the selection.
		/// </summary>
		public void ResetScrollPos()
		{
			m_scrollValue = 0;
			m_selItem = -1;
			m_scrollDirty = true;
			Invalidate();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			// The bitmap must exist before drawing. RecalcItems must run before DrawItems and
			// HitTest because both read the row metrics it caches.
			CreateMemoryBitmap();
			RecalcItems(e.Graphics);

			Graphics g = Graphics.FromImage(m_bmp);
			DrawItems(g);
			g.Dispose();
			e.Graphics.DrawImage(m_bmp, 0, 0);
		}

		/// <summary>
		/// Left empty so no default background fill happens. The bitmap copied in OnPaint covers
		/// the area left of the scroll bar, and the scroll bar covers the rest.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// A click on empty space or exactly on a row boundary yields -1 and clears the
			// selection. Update repaints at once instead of waiting for the next paint cycle.
			m_selItem = HitTest(e.X, e.Y);
			Invalidate();
			Update();
		}

		private void scrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			m_scrollValue = m_scrollBar.Value;
			Invalidate();
		}

		private void RecalcItems(Graphics g)
		{
			// for fast HitTest
			m_textHeight = g.MeasureString("W", m_fontSummary).ToSize().Height;
			// Two text lines plus 5 pixels of padding; for example, a text height of 13 gives 31.
			m_itemHeight = m_textHeight * 2 + 5;
			m_topItem = m_scrollValue;
			// Counts the rows that fit, rounding a partial row up, then subtracts one. Height 200
			// with 31-pixel rows gives (200+30)/31 = 7, minus 1 = 6.
			m_visibleCount = (Height + m_itemHeight - 1) / m_itemHeight - 1;

			if (m_scrollDirty)
				                RecalcScrollBar();
		}

		private void RecalcScrollBar()
		{
			// Maximum is the item count, and the page size is one row fewer than are visible (at
			// least 1). The bar is disabled when every item fits.
			m_scrollBar.Maximum = m_list.Count;
			m_scrollBar.LargeChange = System.Math.Max(m_visibleCount - 1, 1);
			m_scrollBar.Enabled = (m_visibleCount < m_list.Count);
			// Setting a different Value raises ValueChanged, which stores it back and invalidates
			// again.
			m_scrollBar.Value = m_scrollValue;
		}

		private void DrawItems(Graphics g)
		{
			g.Clear(BackColor);
			Rectangle r = new Rectangle(0, 0, Width - Const.ScrollBarWidth, Height - 1);

			int y = 0;
			// Walks the visible slots starting from m_topItem; slots past the end of the list are
			// left blank.
			for (int k = 0; k < m_visibleCount; k++)
			{
				int j = k + m_topItem;
				if (j < m_list.Count)
				{
					bool sel = (m_selItem == j);
					if (sel)
						g.FillRectangle(m_brushSelBack, 0, y, r.Width, m_itemHeight);

					Tags data = m_list[j];

					g.DrawString(data.Name, m_fontSummary, sel ? m_brushSelText : m_brushText, Const.ColName, y + 2);

					// The second line sits 3 pixels below the first. The count is drawn at a fixed
					// x, 30 pixels left of the scroll bar.
					int dy = y + m_textHeight + 3;
					g.DrawString(data.TagID, m_fontDetails, sel ? m_brushSelText : m_brushText, Const.ColTag, dy);
					g.DrawString(data.Count.ToString(), m_fontDetails, sel ? m_brushSelText : m_brushText, Width - Const.ScrollBarWidth - 30, dy);
				

					// Closed picks the second loaded image, Open the third, and any other status
					// the first.
					int iconIdx = 0;

					switch (data.Status)
					{
						case TagStatus.Closed:
							iconIdx = 1;
							break;
						case TagStatus.Open:
							iconIdx = 2;
							break;
					}

					g.DrawImage(m_icons[iconIdx], new Rectangle(0, y + 2, Const.IconSize, Const.IconSize), 0, 0, Const.IconSize, Const.IconSize, System.Drawing.GraphicsUnit.Pixel, m_iconAttributes);

					y += m_itemHeight;

					// No separator is drawn below a row that ends at or past the bottom edge.
					if (y < Height)
					{
						g.DrawLine(m_penSep, 0, y, r.Width, y);
					}
				}
			}

			// Using Height - 1 keeps the frame's bottom edge inside the bitmap.
			using (Pen pen = new Pen(Color.Black))
				g.DrawRectangle(pen, r);
		}

		private void DrawProgress(Graphics g, int progress, bool enabled, int x, int y)
		{
			g.FillRectangle(enabled ? m_brushProgress : m_brushProgressComplete, x, y + 2, progress * Const.ProgressWidth / 100, Const.ProgressHeight);
			g.DrawRectangle(m_penProgress, x, y + 2, Const.ProgressWidth, Const.ProgressHeight);
		}

		private int HitTest(int x, int y)
		{
			int ypos = 0, j = 0;
			for (int k = 0; k < m_visibleCount; k++)
			{
				j = k + m_topItem;
				if (j >= m_list.Count)
					return -1;

				// Both comparisons are strict, so a y exactly on a row boundary matches no row.
				if (y > ypos && y < ypos + m_itemHeight)
					return j;

				ypos += m_itemHeight;
				if (ypos > Height)
					return -1;
			}
			return -1;
		}

		private void CreateGdiObjects()
		{
			m_fontSummary = new System.Drawing.Font(
				      Const.FontName, Const.FontSize, FontStyle.Bold);
			m_fontDetails = new System.Drawing.Font(
				      Const.FontName, Const.FontSize, FontStyle.Regular);

			m_brushText = new SolidBrush(ForeColor);
			m_brushClosedText = new SolidBrush(Const.ClosedForeColor);
			m_brushSelText = new SolidBrush(Const.SelForeColor);
			m_brushSelBack = new SolidBrush(Const.SelBackColor);
			m_penSep = new Pen(Const.SepLine);
			m_brushAltBack = new SolidBrush(Const.AltBackColor);

			m_brushProgress = new SolidBrush(Const.ProgressColor);
			m_brushProgressComplete = new SolidBrush(Const.ProgressCompleteColor);
			m_penProgress = new Pen(Const.ProgressFrameColor);
		}

		private void CreateMemoryBitmap()
		{
			// Recreated only when the control's size changes; the scroll bar is moved into the
			// right-hand strip at the same time.
			if (m_bmp == null || m_bmp.Width != Width - Const.ScrollBarWidth || m_bmp.Height != Height)
			{
				if (m_bmp != null)
					m_bmp.Dispose();
				m_bmp = new System.Drawing.Bitmap(Width - Const.ScrollBarWidth, Height);
				m_scrollBar.Left = Width - Const.ScrollBarWidth;
				m_scrollBar.Top = 0;
				m_scrollBar.Width = Const.ScrollBarWidth;
				m_scrollBar.Height = Height;
			}
		}
	}
}
