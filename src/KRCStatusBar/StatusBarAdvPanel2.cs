using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace BelneVel.KRCStatusBar
{
	/// <summary>
	/// Panel hosted by a StatusBarAdv; it clamps oversized paint rectangles to the top-level
	/// control and traces paint exceptions instead of letting them reach the message loop.
	/// </summary>
	public class StatusBarAdvPanel2 : Syncfusion.Windows.Forms.Tools.StatusBarAdvPanel
	{
		#region OnPaint

		//SF Workaround
		private const int criticleMax = 1073741952;

		// Ein StatusBarAdvPanel nimmt die Hoehe des TopLevelControl an. Wenn in OnPaint
		// eine Width / Height > als TopLevelControl kommt, wird die PaintEventArgs
		// auf das TopLevelControl umgestellt (statt z.B. 4200 x injk.jk. nun 821 x 114).
		protected override void OnPaint(PaintEventArgs pevent)
		{
			try
			{
				// The clip rectangle is clamped before the base class sees it, so it never paints
				// with a width or height larger than the top-level control.
				base.OnPaint(GetEasyPaintArgs(pevent));
			}
			catch (Exception ex)
			{
				// Paint errors are traced and swallowed so that one failing panel does not bring
				// down the whole operator screen.
				HandlePaintException("OnPaint", ex);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			try
			{
				base.OnPaintBackground(GetEasyPaintArgs(pevent));
			}
			catch (Exception ex)
			{
				HandlePaintException("OnPaintBackground", ex);
			}
		}

		// Context-Menü löst einen NCPaint als WndProc aus (WM_NCPAINT = 133).
		// Nachdem das Context-Menü wieder geschlossen wird erfolgt eine Exception.
		// Der NCPaint wird nun abgefangen und bei Auftreten der Exception so behandelt
		// wie der Aufruf direkt aus Paint.
		protected override void WndProc(ref Message m) 
		{
			// 133 is WM_NCPAINT; only this message gets the try/catch, and every other message
			// goes straight to the base.
			if(m.Msg == 133)
			{
				try
				{
					base.WndProc(ref m);
				}
				catch(Exception ex)
				{
					HandlePaintException("WndProc(WM_NCPAINT)", ex);
				}
			}
			else
			{
				base.WndProc(ref m);
			}
		}

		/// <summary>
		/// Writes the exception and every inner exception, each followed by "caused by:" except the
		/// last, between two 80-dash separator lines. It does nothing unless error tracing is on.
		/// </summary>
		private void HandlePaintException(string method, Exception ex)
		{
			if(TraceSwitches.General.TraceError)
			{
				string line = new String('-', 80);
				System.Diagnostics.Trace.WriteLine(line);
				System.Diagnostics.Trace.WriteLine("Exception in StatusBarAdvPanel2." + method + " (Text=\"" + Text + "\"):");
				Exception ex2;
				for(ex2 = ex; ex2 != null; ex2 = ex2.InnerException)
				{
					System.Diagnostics.Trace.WriteLine(ex2.Message);
					System.Diagnostics.Trace.WriteLine(ex2.StackTrace);
					if(ex2.InnerException != null)
						System.Diagnostics.Trace.WriteLine("caused by:");
				}
				System.Diagnostics.Trace.WriteLine(line);
			}
		}

		private Control myTopLevel;

		/// <summary>
		/// Looked up once and cached. OnParentChanged refreshes the cache, so a panel that moves to
		/// another form picks up the new top-level.
		/// </summary>
		private Control MyTopLevel
		{
			get
			{
				if(myTopLevel == null)
					myTopLevel = TopLevelControl;
				return myTopLevel;
			}
		}

		/// <summary>
		/// Returns the same args when the clip fits. Otherwise it keeps the clip origin and the
		/// Graphics and replaces only the size with the top-level size. Example: a 4200 x 900 clip
		/// on an 821 x 114 form becomes 821 x 114.
		/// </summary>
		private PaintEventArgs GetEasyPaintArgs(PaintEventArgs oldArgs)
		{
			PaintEventArgs newArgs = null;
			if(CheckRectangle(oldArgs.ClipRectangle) == true)
			{
				newArgs = oldArgs;
			}
			else
			{
				newArgs = new PaintEventArgs(oldArgs.Graphics,
					new Rectangle(oldArgs.ClipRectangle.X, oldArgs.ClipRectangle.Y, 
					MyTopLevel.Width, MyTopLevel.Height));

				if(TraceSwitches.General.TraceWarning)
					Trace.WriteLine(string.Format("StatusBarAdvPanel2 Wrong Rectangle Changed. old: {0} new {1}", 
						oldArgs.ClipRectangle, newArgs.ClipRectangle));
			}
			return newArgs;
		}

		/// <summary>
		/// A rectangle is accepted only if neither its width nor its height exceeds the top-level
		/// size or criticleMax.
		/// </summary>
		private bool CheckRectangle(Rectangle rect)
		{
			if(rect.Width > MyTopLevel.Width)
				return false;
			if(rect.Width > criticleMax)
				return false;

			if(rect.Height > MyTopLevel.Height)
				return false;
			if(rect.Height > criticleMax)
				return false;

			return true;
		}

		#endregion

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			// The top-level control can change with the parent, so the cached value is replaced
			// here.
			myTopLevel = TopLevelControl;
		}
	}
}
