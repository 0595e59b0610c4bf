/*
 * Turns the status-bar configuration XML, from an application configuration section or from a
 * file, into a StatusBarConfiguration with XmlSerializer. Both the section handler and the file
 * overload pass their XML to the XmlReader overload. That overload always closes the reader, and
 * if deserialization throws it reports the error through Trace.Fail and returns null.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BelneVel.KRCStatusBar.Configuration;

namespace BelneVel.KRCStatusBar.Configuration
{
	/// <summary>
	/// Summary description for StatusBarSectionHandler.
	/// </summary>
	public class StatusBarSectionHandler : IConfigurationSectionHandler
	{
		#region implementation of IConfigurationSectionHandler

		public object Create(object parent, object configContext, XmlNode section)
		{
			// A missing section gives a newly constructed configuration instead of null.
			if (section == null) return new StatusBarConfiguration();
			return Deserialize(section);
		}
	
		#endregion
		#region internal members

		internal static StatusBarConfiguration Deserialize(XmlNode section)
		{
			XmlReader reader = new XmlNodeReader(section);
			return Deserialize(reader);
		}

		internal static StatusBarConfiguration Deserialize(string filename)
		{
			XmlTextReader textReader = new XmlTextReader(filename);
			// DTDs are ignored and no resolver is set, so references to external entities or DTDs
			// in the file are not fetched.
			textReader.DtdProcessing = DtdProcessing.Ignore;
			textReader.XmlResolver = null;
			XmlReader reader = textReader;
			return Deserialize(reader);
		}

		internal static StatusBarConfiguration Deserialize(XmlReader reader)
		{
			StatusBarConfiguration statusBarConfiguration = null;
			try
			{
	  			XmlSerializer ser = new XmlSerializer(typeof(StatusBarConfiguration));
				statusBarConfiguration = ser.Deserialize(reader) as StatusBarConfiguration;
			}
			catch(Exception ex)
			{
			    Trace.Fail("StatusBarConfiguration Deserialize", ex.Message);
			}
			finally 
			{
				reader.Close();
			}
			return statusBarConfiguration;
		}
		#endregion
	}
}
