using System.Configuration;
using System.Xml.Serialization;
using System.Xml;


namespace BelneVel.KRCStatusBar.Configuration
{
	/// <summary>
	/// Discribes the structure of the section in the configuration file that configures the behavior of the status bar
	/// </summary>
	[XmlRoot("statusBarConfiguration")]
	public class StatusBarConfiguration
	{
		/// <summary>
		/// Singleton instance of the status bar configuration section
		/// </summary>
		[XmlIgnore]
		public static readonly StatusBarConfiguration Instance = (StatusBarConfiguration)ConfigurationSettings.GetConfig("statusBarConfiguration");

		/// <summary>
		/// collection of the panel desciptions defined in the configuration file
		/// </summary>
		[XmlArrayItem(typeof(PanelDescription), ElementName = "panel")]
		[XmlArray(ElementName = "panelDescriptions")]
		public PanelDescription[] PanelDescriptions = new PanelDescription[0];
		
		/// <summary>
		/// Collection of other PanelContentsProviders that are configured in the file
		/// </summary>
		[XmlArrayItem(typeof(PanelContentsProviderSettings), ElementName = "provider")]
		[XmlArray(ElementName = "contentsProviders")]
		public PanelContentsProviderSettings[] PanelContentsProviders = new PanelContentsProviderSettings[0];

		/// <summary>
		/// name of the default provider to be used for the panels if none is 
		/// configured for a particular panel
		/// </summary>
		[XmlAttribute("defaultProvider")]
		public string DefaultProviderName;

		/// <summary>
		/// writes this status bar configuration to the specified filename
		/// </summary>
		/// <param name="fileName">Name of the file to write to</param>
		public void Serialize ( string fileName ) 
		{
			// The writer creates or overwrites the file, and the using block closes it even if
			// serialization throws.
			using ( System.IO.TextWriter textWriter = new System.IO.StreamWriter( fileName ) )
			{
				// Serializing the whole type writes the panels, providers and default provider
				// name; the static instance is skipped through XmlIgnore.
				XmlSerializer serializer = new XmlSerializer( typeof( StatusBarConfiguration ) );
				serializer.Serialize( textWriter, this );
			}
		}

		/// <summary>
		/// Returns the first provider whose name matches exactly and case-sensitively, or null when
		/// none matches, so a duplicate name after the first is never found.
		/// </summary>
		internal PanelContentsProviderSettings FindContentsProviderSettings(string providerName)
		{
			for (int i = 0; i < this.PanelContentsProviders.Length; i ++) 
			{
				if (this.PanelContentsProviders[i].Name == providerName) 
				{
					return this.PanelContentsProviders[i];
				}
			}
			return null;
		}
	}
}
