using System.Xml.Serialization;


namespace BelneVel.KRCStatusBar.Configuration
{
	/// <summary>
	/// configuration name representation of an additional configuration attribute
	/// </summary>
	public struct PanelParameter
	{
		/// <summary>
		/// name
		/// </summary>
		[XmlAttribute("name")]
		public string Name;

		/// <summary>
		/// value
		/// </summary>
		[XmlAttribute("value")]
		public string Value;
	}
}
