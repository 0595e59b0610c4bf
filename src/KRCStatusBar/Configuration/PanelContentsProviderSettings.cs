using System;
using System.Xml;
using System.Xml.Serialization;

namespace BelneVel.KRCStatusBar.Configuration
{

	/// <summary>
	/// configuration representation of a contents provider definition in the configuration file
	/// </summary>
	public class PanelContentsProviderSettings
	{
		/// <summary>
		/// unique identifier of the contents provider
		/// </summary>
		[XmlAttribute("name")]
		public string Name;
		
		/// <summary>
		/// name of the type that implements the IPanelContentsProvider interface
		/// </summary>
		[XmlAttribute("type")]
		public string Type;
	}
}
