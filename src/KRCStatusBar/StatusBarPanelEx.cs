/*
 * A StatusBarPanel that draws itself for StatusBarEx and takes its colours, text, tooltip, icon
 * and the bar's border colour from a PanelContents object. Refresh polls the contents; when
 * something changed, it copies only the flagged properties with repainting suspended and then
 * invalidates just this panel's strip of the parent. DrawBorder and DrawPanel are called from the
 * parent's OnPaint with the rectangle the parent computed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace BelneVel.KRCStatusBar
{
	/// <summary>
	/// Summary description for StatusBarPanelEx.
	/// </summary>
	public class StatusBarPanelEx: StatusBarPanel
	{
		#region construction
		public StatusBarPanelEx() : this(null)
		{
		}

		internal StatusBarPanelEx(PanelContents contents)
		{
			this.contents = contents;
			if (this.contents != null) 
			InitFromContents();
		}
		private bool rtl = false;

		#endregion

		#region private members

		private Font font = null;
		/// <summary>
		/// Color.Empty means inherit. The brush properties then fall back to the parent's colour,
		/// and after that to the system colour.
		/// </summary>
		private Color backColor = Color.Empty;
		private Color foreColor = Color.Empty;
		internal readonly PanelContents contents;
		#endregion	
		#region InitFromContents
		private void InitFromContents()
		{
			if ((contents.Changes & PanelContentsProperties.BackgroundColor) == PanelContentsProperties.BackgroundColor)
			{
				BackgroundColor = contents.BackgroundColor;
			}
			if ((contents.Changes & PanelContentsProperties.ForegroundColor) == PanelContentsProperties.ForegroundColor)
			{
				ForegroundColor = contents.ForegroundColor;
			}
			if ((contents.Changes & PanelContentsProperties.Text) == PanelContentsProperties.Text)
			{
				Text = contents.Text;
			}
			if ((contents.Changes & PanelContentsProperties.ToolTipText) == PanelContentsProperties.ToolTipText)
			{
				ToolTipText = contents.ToolTipText;
			}
			if ((contents.Changes & PanelContentsProperties.Icon) == PanelContentsProperties.Icon)
			{
				// The panel owns its cloned icon and disposes the one it replaces.
				Icon previousIcon = Icon;
				if (contents.Icon != null)
				{
					Icon = (Icon)contents.Icon.Clone();
				}
				else
				{
					Icon = null;
				}
				if (previousIcon != null) previousIcon.Dispose();
			}
			// Applied only when the parent is a StatusBarEx. During construction Parent is null,
			// so a flagged border colour is not applied then.
			if ((contents.Changes & PanelContentsProperties.BorderColor) == PanelContentsProperties.BorderColor)
			{
				StatusBarEx statusBarEx = Parent as StatusBarEx;
				if (statusBarEx != null) statusBarEx.BorderColor = contents.BorderColor;
			}
		}
		#endregion
		#region Refresh
		internal void Refresh()
		{
			if(contents == null )
				return;

			contents.Refresh();

			if (contents.AnyChanges == false)  
				return;

			// While the flag is set, each setter's Invalidate does nothing, so the whole batch
			// ends in the single Invalidate call in finally.
			suspendPaint = true;
			try
			{
				InitFromContents();
			}
			catch(Exception ex)
			{
				if (TraceSwitches.General.TraceError)
				{
					Trace.Fail("StatusBarPanelEx Refresh: ", ex.Message);
				}
			}
			finally
			{
				suspendPaint = false;
				// The flags are reset even when copying failed, so a failed property is applied
				// again only after the contents flags it again.
				contents.ResetChanges();
				Invalidate();
			}
		}
		#endregion

		#region foreground and background color properties

		public Color ForegroundColor
		{
			get { return foreColor; }
			set
			{
				if (foreColor != value)
				{
					foreColor = value;
					Invalidate();
				}
			}
		}

		public Color BackgroundColor
		{
			get { return backColor; }
			set
			{
				if (backColor != value)
				{
					backColor = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Font property

		public Font Font
		{
			get
			{
				// Without a font of its own the panel uses its parent's font, so this getter needs
				// a parent.
				if(font == null)
					return Parent.Font;
				else
					return font; 
			}
			set
			{
				if((object)font != (object)value) // Überladung von == bewußt umgangen!
				{
					font = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Invalidate
		protected void Invalidate()
		{
			// Without a parent, a visible parent, or while updates are suspended, nothing is
			// invalidated.
			if(Parent == null)
				return;

			if(suspendPaint == true)
				return;

			if(!Parent.Visible)
				return;

			int index = Parent.Panels.IndexOf(this);

			// The strip's left edge is the sum of the widths of the preceding panels. For example,
			// panels of 100 and 80 before this one give left = 180, and the strip covers x 180 to
			// 180 + Width at full height.
			int left = 0;
			for(int i = 0; i < index; ++i)
			{
				left += Parent.Panels[i].Width;
			}
			Parent.Invalidate(new Rectangle(left, 0, Width, Parent.Height));
		}
		private bool suspendPaint;
		#endregion
		#region helper properties

		/// <summary>
		/// Each access creates a new brush that the caller must dispose, as DrawText does with
		/// using.
		/// </summary>
		private Brush ForeColorBrush
		{
			get 
			{
				if (foreColor == Color.Empty)
				{
					if (Parent != null && Parent.ForeColor != Color.Empty)
						return new SolidBrush(Parent.ForeColor);
					else
						return new SolidBrush(SystemColors.ControlText);
				}
				else
					return new SolidBrush(foreColor);
			}
		}
		private Brush BackColorBrush
		{
			get 
			{
				if (backColor == Color.Empty)
				{
					if (Parent != null && Parent.BackColor != Color.Empty)
						return new SolidBrush(Parent.BackColor);
					else
						return new SolidBrush(SystemColors.Control);
				}
				else
					return new SolidBrush(backColor);
			}
		}

		#endregion

		#region Draw

		#region DrawPanel
		public void DrawPanel(Graphics g, Rectangle rect)
		{
			try
			{
				// The first 1 px inset is for the background fill and the second for icon and
				// text. For example, 47x18 becomes 45x16 and then 43x14.
				rect.Inflate(-1, -1);
				using (Brush back = BackColorBrush)
				{
					g.FillRectangle(back, rect);
				}

				rect.Inflate(-1, -1);

				Rectangle textRect = rect;
				// An icon is drawn only when it has a handle and a positive size; otherwise text
				// uses the whole inner rectangle.
				if (Icon != null && Icon.Handle != IntPtr.Zero && Icon.Width > 0 && Icon.Height > 0)
				{
					int iw = Icon.Width;

					int textWidth = 0;
					if (Text != null)
					{
						Size strSize = g.MeasureString(Text, Font).ToSize();
						textWidth = strSize.Width + 2;
					}

					Rectangle iconRect = new Rectangle(rect.X + 2, rect.Y + (rect.Height - Icon.Height) / 2, Icon.Width, Icon.Height);

					textRect.Offset(iw + 4, 0);
					textRect.Width -= 4 + iw;

					// float alignment calculations
					int combinedWidth = iw + textWidth + 6;
					// Alignment moves icon and text only when icon, text and 6 px fit in Width.
					// For example, rect width 100, icon 16 and text 40 give combined = 16 + 42 + 6
					// = 64. Center then adds (100 - 64) / 2 = 18 to the icon's x, and the text
					// starts 4 px after the icon.
					if (combinedWidth < Width)
					{
						int iOffset = 0;
						if (Alignment == HorizontalAlignment.Right && !rtl
							|| Alignment == HorizontalAlignment.Left && rtl)
							iOffset = rect.Width - combinedWidth;
						else if (Alignment == HorizontalAlignment.Center)
							iOffset = (rect.Width - combinedWidth) / 2;
						iconRect.X += iOffset;
						textRect.X = iconRect.Right + 4;
					}

					// Both rectangles are clipped to the inner area so the icon and text stay
					// inside the panel.
					iconRect.Intersect(rect);

					g.DrawIcon(Icon, iconRect);
				}

				textRect.Intersect(rect);

				DrawText(g, textRect);
			}
			catch(Exception ex)
			{
				if (TraceSwitches.General.TraceError)
				{
					for (; ex != null; ex = ex.InnerException)
					{
					    Trace.Fail("StatusBarPanelEx DrawPanel: ", ex.Message + "----------------" + Environment.NewLine);
					}
				}
			}
		}
		#endregion

		#region DrawBorder
		public void DrawBorder(Graphics g, Rectangle rect)
		{
			if (rect == Rectangle.Empty)
				return; 

			switch (BorderStyle)
			{
				case StatusBarPanelBorderStyle.Raised:
					ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner, Border3DSide.All); 
					break;
				case StatusBarPanelBorderStyle.Sunken: 
					ControlPaint.DrawBorder3D(g, rect, Border3DStyle.SunkenInner, Border3DSide.All); 
					break;
			}
		}
		#endregion

		#region DrawText
		private void DrawText(Graphics g, Rectangle rect)
		{
			try 
			{
				if (rect == Rectangle.Empty) return;
				StringFormat format = new StringFormat();
				format.Trimming = StringTrimming.EllipsisWord;
				// With an icon, text is always drawn near-aligned, because DrawPanel has already
				// placed the text rectangle for the chosen alignment.
				if (Icon == null)
				{
					switch (Alignment)
					{
						case HorizontalAlignment.Left  : format.Alignment = StringAlignment.Near;   break;
						case HorizontalAlignment.Center: format.Alignment = StringAlignment.Center; break;
						case HorizontalAlignment.Right : format.Alignment = StringAlignment.Far;    break;
					}
				}
				else
				{
					format.Alignment = StringAlignment.Near;
				}
				if (rtl) format.FormatFlags = StringFormatFlags.DirectionRightToLeft;
				// The text stays on one line, and EllipsisWord trims overflow at a word boundary
				// with an ellipsis.
				format.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
				format.LineAlignment = StringAlignment.Center;

				string text = (Text == null ? string.Empty : Text);
				using (Brush foreBrush = ForeColorBrush)
				{
					g.DrawString(text, Font, foreBrush, rect, format);
				}
				format.Dispose();
			}
			catch(Exception ex)
			{
				if (TraceSwitches.General.TraceError)
				{
					for (; ex != null; ex = ex.InnerException)
					{
					    Trace.Fail("StatusBarPanelEx DrawText: ", ex.Message + "----------------" + Environment.NewLine);
					}
				}
			}
		}
		#endregion

		#endregion

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);

			// no contents.Dispose() here, we don't want to destroy shared resources; only the
			// panel's own clone of the contents' icon is freed
			if (disposing && contents != null && Icon != null) Icon.Dispose();

		}

	}
}
