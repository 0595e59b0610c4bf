// Stand-in for the third-party control suite's StatusBarAdv (a paid licence is needed for the real
// one): a bar that lays its panels out left to right and paints its background colour.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
	public enum FlowAlignment
	{
		ChildConstraints
	}

	public enum HorzFlowAlign
	{
		Left,
		Justify
	}

	public enum StatusBarAdvPanelType
	{
		Panel
	}

	/// <summary>
	/// Each panel keeps its own width, and the panels whose HAlign is Justify share the width left
	/// over.
	/// </summary>
	public class StatusBarAdv : Control
	{
		private BrushInfo backgroundColor;

		public StatusBarAdv()
		{
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public FlowAlignment Alignment { get; set; }

		public BrushInfo BackgroundColor
		{
			get { return this.backgroundColor; }
			set
			{
				this.backgroundColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The panels among the bar's controls, in the order they were added.
		/// </summary>
		public StatusBarAdvPanel[] Panels
		{
			get
			{
				List<StatusBarAdvPanel> panels = new List<StatusBarAdvPanel>();
				foreach (Control control in this.Controls)
				{
					StatusBarAdvPanel panel = control as StatusBarAdvPanel;
					if (panel != null)
						panels.Add(panel);
				}
				return panels.ToArray();
			}
		}

		public void SetPreferredSize(Control control, Size size)
		{
			control.Size = size;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			StatusBarAdvPanel[] panels = this.Panels;
			int fixedWidth = 0;
			int justified = 0;
			foreach (StatusBarAdvPanel panel in panels)
			{
				if (panel.HAlign == HorzFlowAlign.Justify)
					justified++;
				else
					fixedWidth += panel.Width;
			}
			int share = justified == 0 ? 0 : Math.Max(0, (this.ClientSize.Width - fixedWidth) / justified);
			int x = 0;
			this.SuspendLayout();
			foreach (StatusBarAdvPanel panel in panels)
			{
				int width = panel.HAlign == HorzFlowAlign.Justify ? share : panel.Width;
				panel.SetBounds(x, 0, width, this.ClientSize.Height);
				x += width;
			}
			this.ResumeLayout(false);
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			if (this.backgroundColor == null)
			{
				base.OnPaintBackground(pevent);
				return;
			}
			using (Brush brush = new SolidBrush(this.backgroundColor.BackColor))
			{
				pevent.Graphics.FillRectangle(brush, this.ClientRectangle);
			}
		}
	}

	/// <summary>
	/// A panel of the bar: it paints its BackColor, its border, its Icon and its Text in its
	/// ForeColor.
	/// </summary>
	public class StatusBarAdvPanel : Control
	{
		private HorizontalAlignment alignment = HorizontalAlignment.Left;
		private HorzFlowAlign hAlign = HorzFlowAlign.Left;
		private BorderStyle borderStyle = BorderStyle.None;
		private Border3DStyle border3DStyle = Border3DStyle.Flat;
		private Icon icon;

		public StatusBarAdvPanel()
		{
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			this.SizeToContent = true;
		}

		public StatusBarAdvPanelType PanelType { get; set; }

		/// <summary>
		/// Whether the panel's width follows its contents; the owner of the panel sets that width.
		/// </summary>
		public bool SizeToContent { get; set; }

		/// <summary>
		/// The alignment of the text.
		/// </summary>
		public HorizontalAlignment Alignment
		{
			get { return this.alignment; }
			set
			{
				this.alignment = value;
				this.Invalidate();
			}
		}

		public HorzFlowAlign HAlign
		{
			get { return this.hAlign; }
			set
			{
				this.hAlign = value;
				if (this.Parent != null)
					this.Parent.PerformLayout();
			}
		}

		public BorderStyle BorderStyle
		{
			get { return this.borderStyle; }
			set
			{
				this.borderStyle = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The border drawn when BorderStyle is Fixed3D.
		/// </summary>
		public Border3DStyle Border3DStyle
		{
			get { return this.border3DStyle; }
			set
			{
				this.border3DStyle = value;
				this.Invalidate();
			}
		}

		public new Size PreferredSize
		{
			get { return this.Size; }
			set { this.Size = value; }
		}

		public Icon Icon
		{
			get { return this.icon; }
			set
			{
				this.icon = value;
				this.Invalidate();
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle rect = this.ClientRectangle;
			if (this.borderStyle == BorderStyle.Fixed3D)
				ControlPaint.DrawBorder3D(e.Graphics, rect, this.border3DStyle);
			rect.Inflate(-2, -2);
			if (this.icon != null)
			{
				e.Graphics.DrawIcon(this.icon, new Rectangle(rect.X, rect.Y + (rect.Height - this.icon.Height) / 2, this.icon.Width, this.icon.Height));
				rect.X += this.icon.Width + 2;
				rect.Width -= this.icon.Width + 2;
			}
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			using (Brush brush = new SolidBrush(this.ForeColor))
			{
				format.LineAlignment = StringAlignment.Center;
				format.Alignment = this.alignment == HorizontalAlignment.Center ? StringAlignment.Center
					: this.alignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near;
				e.Graphics.DrawString(this.Text, this.Font, brush, rect, format);
			}
		}
	}
}
