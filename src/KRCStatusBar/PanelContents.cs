using System.Collections.Generic;
using System.Drawing;

namespace BelneVel.KRCStatusBar
{
	/// <summary>
	/// What a status bar panel shows. A setter that changes its value sets its flag in Changes, and
	/// the panel applies only the flagged properties, then calls ResetChanges.
	/// </summary>
	public abstract class PanelContents
	{
		#region private members
		private string text;
		private string toolTipText;
		private Color foregroundColor = Color.Empty;
		private Color backgroundColor = Color.Empty;
		private Color borderColor = Color.Empty;
		private Icon icon;
		private PanelContentsProperties changes = PanelContentsProperties.None;
		#endregion

		#region properties
		public string Text
		{
			get { return this.text; }
			set { this.Set(ref this.text, value, PanelContentsProperties.Text); }
		}

		public string ToolTipText
		{
			get { return this.toolTipText; }
			set { this.Set(ref this.toolTipText, value, PanelContentsProperties.ToolTipText); }
		}

		public Color ForegroundColor
		{
			get { return this.foregroundColor; }
			set { this.Set(ref this.foregroundColor, value, PanelContentsProperties.ForegroundColor); }
		}

		public Color BackgroundColor
		{
			get { return this.backgroundColor; }
			set { this.Set(ref this.backgroundColor, value, PanelContentsProperties.BackgroundColor); }
		}

		/// <summary>
		/// The colour of the status bar around the panels.
		/// </summary>
		public Color BorderColor
		{
			get { return this.borderColor; }
			set { this.Set(ref this.borderColor, value, PanelContentsProperties.BorderColor); }
		}

		public Icon Icon
		{
			get { return this.icon; }
			set { this.Set(ref this.icon, value, PanelContentsProperties.Icon); }
		}
		#endregion

		#region changes
		public PanelContentsProperties Changes
		{
			get { return this.changes; }
		}

		public bool AnyChanges
		{
			get { return this.changes != PanelContentsProperties.None; }
		}

		public void ResetChanges()
		{
			this.changes = PanelContentsProperties.None;
		}

		private void Set<T>(ref T field, T value, PanelContentsProperties property)
		{
			if (!EqualityComparer<T>.Default.Equals(field, value))
			{
				field = value;
				this.changes |= property;
			}
		}
		#endregion

		/// <summary>
		/// Brings the contents up to date; the status bar calls it on every refresh.
		/// </summary>
		public abstract void Refresh();
	}
}
