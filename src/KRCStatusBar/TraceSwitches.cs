using System.Diagnostics;

namespace BelneVel.KRCStatusBar
{
	/// <summary>
	/// The status bar's trace switches; the application's config file sets their levels under
	/// system.diagnostics/switches.
	/// </summary>
	internal sealed class TraceSwitches
	{
		private TraceSwitches()
		{
		}

		/// <summary>
		/// Errors and warnings of painting and refreshing.
		/// </summary>
		public static readonly TraceSwitch General = new TraceSwitch("General", "KRCStatusBar painting and refreshing");
	}
}
