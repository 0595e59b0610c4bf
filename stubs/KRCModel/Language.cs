// Stand-in for the robot controller's object model: its language database, read from the
// tab-separated file Language.tsv (language, module, key, text) beside the program.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace BelneVel.KRCModel.Language
{
	public delegate void LanguageChangedEventHandler(object sender, LanguageChangedEventArgs ea);

	public class LanguageChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Looks texts up by module and key in the current language, English at first.
	/// </summary>
	public class LanguageDatabase
	{
		private const string FileName = "Language.tsv";

		private string currentLanguage = "en";
		private Dictionary<string, string> texts;
		internal ISynchronizeInvoke SynchronizeInvoke;

		public event LanguageChangedEventHandler LanguageChanged;

		/// <summary>
		/// Switching the language raises LanguageChanged, on the thread of the ISynchronizeInvoke
		/// when one is set.
		/// </summary>
		public string CurrentLanguage
		{
			get { return this.currentLanguage; }
			set
			{
				if (this.currentLanguage == value)
					return;
				this.currentLanguage = value;
				LanguageChangedEventHandler handler = this.LanguageChanged;
				if (handler == null)
					return;
				LanguageChangedEventArgs ea = new LanguageChangedEventArgs();
				if (this.SynchronizeInvoke != null && this.SynchronizeInvoke.InvokeRequired)
					this.SynchronizeInvoke.BeginInvoke(handler, new object[] { this, ea });
				else
					handler(this, ea);
			}
		}

		/// <summary>
		/// A text missing from the file comes back as its key.
		/// </summary>
		public string GetLanguageString(string module, string key)
		{
			if (this.texts == null)
			{
				this.texts = new Dictionary<string, string>();
				foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName)))
				{
					string[] fields = line.Split('\t');
					if (fields.Length == 4)
						this.texts[fields[0] + "\t" + fields[1] + "\t" + fields[2]] = fields[3];
				}
			}
			string text;
			return this.texts.TryGetValue(this.currentLanguage + "\t" + module + "\t" + key, out text) ? text : key;
		}
	}
}
