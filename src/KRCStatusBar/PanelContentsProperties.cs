using System;

namespace BelneVel.KRCStatusBar
{
	/// <summary>
	/// The properties of a PanelContents that changed since the panel last applied them.
	/// </summary>
	[Flags]
	public enum PanelContentsProperties
	{
		None = 0,
		BackgroundColor = 1,
		ForegroundColor = 2,
		Text = 4,
		ToolTipText = 8,
		Icon = 16,
		BorderColor = 32
	}
}
