/*
 * Owner-drawn status bar. It fills its whole area with BorderColor and then has each
 * StatusBarPanelEx draw its border and contents in a strip the bar computes. Panels are laid out
 * left to right starting at x = 1, and each is clipped to the bar's width. Handle recreation is
 * skipped while the bar is hidden or disabled.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace BelneVel.KRCStatusBar
{
	/// <summary>
	/// Summary description for StatusBarEx.
	/// </summary>
	public class StatusBarEx : StatusBar
	{

		//construction
		public StatusBarEx()
		{
			// With these three styles every paint, background included, runs through OnPaint into
			// one double-buffered surface.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		#region BackColor
		private Color backColor = SystemColors.Control;
		/// <summary>
		/// The colour is kept in this class's own field, and BackColorChanged is raised only when
		/// the value actually changes.
		/// </summary>
		public override Color BackColor 
		{ 
			get { return this.backColor; }
			set
			{
				if (backColor != value)
				{
					backColor = value;
					OnBackColorChanged(EventArgs.Empty);
				}
			}
		}
		public Color BorderColor
		{ 
			get { return borderColor; }
			set
			{
				if (borderColor != value)
				{
					borderColor = value;
					Invalidate();
				}
			}
		}
		#endregion
		private Color borderColor = SystemColors.Control;

        private bool busyWithPainting;

		protected override void OnPaint(PaintEventArgs e)
		{
            // Guards against re-entrant painting. A nested paint returns before the try, so only
            // the paint that set the flag clears it in finally, after an early return or an
            // exception too.
            if (busyWithPainting)
            {
                System.Diagnostics.Trace.Fail("StatusBarEx OnPaint: Already here.........");
                return;
            }
            try
            {
                busyWithPainting = true;

                if (InvokeRequired)
                {
                    System.Diagnostics.Trace.Fail("StatusBarEx OnPaint: InvokeRequired.........");
                    return;
                }

                if (e.Graphics == null)
                    throw new ArgumentNullException("e.Graphics", "e.Graphics object was null in StatusBarEx.OnPaint");

                // Client-relative rectangle of the whole bar; it is the limit for the panel
                // clipping below.
                Rectangle bounds = new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height);
                using (Brush back = new SolidBrush(BorderColor))
                {
                    e.Graphics.FillRectangle(back, bounds);
                }

                if (this.SizingGrip == true) ControlPaint.DrawSizeGrip(e.Graphics, BorderColor, bounds);
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                int offset = 1;
                for (int i = 0; i < Panels.Count; ++i) 
                {
                    // The cast requires every panel to be a StatusBarPanelEx. Any other panel type
                    // throws here, and the catch below ends this paint.
                    StatusBarPanelEx pnl = (StatusBarPanelEx)Panels[i];
                    int width = pnl.Width;
                    // Example: bar width 300, offset 251, panel width 80. The width is cut to 49
                    // so the panel stops at the bar's edge, and if this is the last panel it loses
                    // one more pixel.
                    if (offset + width > bounds.Width) width = bounds.Width - offset;
                    if (i == Panels.Count - 1) --width;
                    Rectangle panelBounds = new Rectangle(offset, 0, width, this.Height);
                    // Shrinks by 1 px on each side and 2 px top and bottom. For example, 49x22 at
                    // (251,0) becomes 47x18 at (252,2).
                    panelBounds.Inflate(-1, -2);

                    pnl.DrawBorder(e.Graphics, panelBounds); 
                    pnl.DrawPanel(e.Graphics, panelBounds);

                    // Advances by the panel's configured Width, not the clipped width.
                    offset += pnl.Width;
                }
            }
            catch (Exception ex)
            {
                if (TraceSwitches.General.TraceError)
                {
                    Trace.WriteLine("Exception in StatusBarEx OnPaint: ");
                    for (Exception e1 = ex; e1 != null; e1 = e1.InnerException)
                    {
                        Trace.WriteLine(e1.Message);
                        Trace.WriteLine(e1.StackTrace);
                        Trace.WriteLine("");
                    }
                    Trace.WriteLine("--------------------------------------------------------------------------");
                }
            }
            finally
            {
                busyWithPainting = false;
            }
		}

		internal void RecreateHandle()
		{
			// Replaces the base call for callers in this assembly. Hidden or disabled bars keep
			// their handle, and in every other case the handle is recreated and a verbose trace
			// line is written.
			if (Visible == false)
				return; 

			if (Enabled == false)
				return; 

			base.RecreateHandle();

			if(TraceSwitches.General.TraceVerbose)
				Trace.WriteLine("RecreateHandle: " + Name);

		}


		protected override void OnHandleDestroyed(EventArgs ea)
		{
			base.OnHandleDestroyed (ea);

			if(TraceSwitches.General.TraceVerbose)
				Trace.WriteLine(string.Format("OnHandleDestroyed: {0} - {1}", Name, GetType()));

		}
	}
}
