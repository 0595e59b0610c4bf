using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Specialized;


namespace BelneVel.KRCStatusBar.Configuration
{
	/// <summary>
	/// Configuration representation of a StatusBarPanel
	/// </summary>
	public class PanelDescription
	{
		/// <summary>
		/// Width used when the panel element has no width attribute.
		/// </summary>
		private const int DEFAULTWIDTH = 100;
		/// <summary>
		/// Minimum width used when the panel element has no minWidth attribute.
		/// </summary>
		private const int DEFAULTMINWIDTH = 10;

		/// <summary>
		/// name of the contents definition for this panel
		/// </summary>
		[XmlAttribute("name")]
		public string ContentsName;
		
		/// <summary>
		/// name of the contents provider for this panel
		/// </summary>
		[XmlAttribute("provider")]
		public string ContentsProvider = string.Empty;
		
		/// <summary>
		/// border style of the panel
		/// </summary>
		[XmlAttribute("borderStyle")]
		public StatusBarPanelBorderStyle BorderStyle = StatusBarPanelBorderStyle.None;
		
		/// <summary>
		/// alignment of the panel
		/// </summary>
		[XmlAttribute("alignment")]
		public HorizontalAlignment Alignment;
		
		/// <summary>
		/// auto size configuration of the panel determining the behavior of
		/// determining its width depending on the contents
		/// </summary>
		[XmlAttribute("autoSize")]
		public StatusBarPanelAutoSize AutoSize = StatusBarPanelAutoSize.None;
		
		/// <summary>
		/// minimum width of the panel in case it is configured to change its 
		/// width dynamically because of the contents
		/// </summary>
		[XmlAttribute("minWidth")]
		public int MinWidth = DEFAULTMINWIDTH;
		
		/// <summary>
		/// width of the panel
		/// </summary>
		[XmlAttribute("width")]
		public int Width = DEFAULTWIDTH;


		/// <summary>
		/// Collection of additional configuration attributes that are passed to the ContentsProvider
		/// </summary>
		[XmlAnyAttribute] 
		public XmlAttribute[] Parameters = new XmlAttribute[] {};

		/// <summary>
		/// Built once on first read, so later changes to Parameters are not seen through
		/// ContentsParameters.
		/// </summary>
		private NameValueCollection contentsParameters;

		/// <summary>
		/// Collection of additional parameters for the contents provider
		/// </summary>
		[XmlIgnore]
		public NameValueCollection ContentsParameters
		{
			get
			{
				if ( this.contentsParameters == null ) 
				{
					// A null Parameters array is swapped for an empty one, so the loop below is
					// safe and the result is an empty collection.
					if (this.Parameters == null) 
					{
						this.Parameters = new XmlAttribute[]{};
					}
					this.contentsParameters = new NameValueCollection( this.Parameters.Length );
					for ( int i = 0; i < this.Parameters.Length; i ++ ) 
					{
						// Add keeps repeated names, so a name that appears twice holds both
						// values.
						this.contentsParameters.Add( Parameters[i].Name, Parameters[i].Value );
					}
				}

				return this.contentsParameters;
			}
		}


				
	}
}
