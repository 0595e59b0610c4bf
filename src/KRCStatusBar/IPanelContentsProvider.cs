using System.Collections.Specialized;

namespace BelneVel.KRCStatusBar
{
	/// <summary>
	/// Provides the contents of the status bar panels; the configuration names an implementing
	/// type for each provider.
	/// </summary>
	public interface IPanelContentsProvider
	{
		/// <summary>
		/// Returns the contents of the given name, or null when the provider has none of that name.
		/// </summary>
		/// <param name="contentsName">name of the contents in the panel description</param>
		/// <param name="parameter">the panel description's additional attributes</param>
		PanelContents GetPanelContents(string contentsName, NameValueCollection parameter);
	}
}
