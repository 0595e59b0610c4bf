/*
 * Checks the bars that StatusBarManager.Initialize builds from App.config, both StatusBarEx and
 * StatusBarAdv, each inside a shown form. It also covers three other paths: the configuration
 * written by Serialize and read back through the section handler, a provider type that cannot load
 * (run in a separate AppDomain), and the change flags of PanelContents. Caps Lock is switched
 * through X11 to watch the caps panel's colour. AlarmPanelProvider at the end supplies the Alarm
 * panel, and its Refresh sets every property a panel applies.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using BelneVel.KRCStatusBar;
using BelneVel.KRCStatusBar.Configuration;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace BelneVel.Tests
{
	/// <summary>
	/// The status bar as App.config describes it: Time (HH:mm:ss, sized to its contents), time
	/// (short time), CapsKeyState, NumKeyState (text Num), an unknown Weather and the test's Alarm.
	/// </summary>
	public class StatusBarTests
	{
		/// <summary>
		/// Show creates the form's handle. Callers dispose the form with using, and that also
		/// disposes the bar it holds.
		/// </summary>
		private static Form ShowForm(Control statusBar)
		{
			Form form = new Form();
			form.Controls.Add(statusBar);
			form.Show();
			return form;
		}

		[Fact]
		public void InitializeMakesStatusBarExPanelsThatTheRefreshUpdates()
		{
			StatusBarEx bar = new StatusBarEx();
			using (ShowForm(bar))
			{
				StatusBarManager.Initialize(bar);

				// Alarm, at index 5, already has its text right after Initialize, because
				// AlarmPanelContents sets Text in its constructor rather than in Refresh.
				Assert.Equal(6, bar.Panels.Count);
				StatusBarPanelEx alarm = (StatusBarPanelEx)bar.Panels[5];
				Assert.Equal("Door open", alarm.Text);
				Assert.Equal(120, alarm.Width);
				Assert.Equal(HorizontalAlignment.Center, alarm.Alignment);
				Assert.Equal(20, bar.Panels[1].MinWidth);
				Assert.Equal(StatusBarPanelBorderStyle.Raised, bar.Panels[3].BorderStyle);
				Assert.Equal(StatusBarPanelAutoSize.Contents, bar.Panels[0].AutoSize);

				// Only the Alarm contents' Refresh sets BorderColor to Navy. So once the bar shows
				// Navy, a refresh has been applied, and the alarm's other refreshed values can be
				// checked directly.
				Assert.True(UI.PumpUntil(() => bar.BorderColor == Color.Navy));
				Assert.Equal(Color.Red, alarm.BackgroundColor);
				Assert.Equal(Color.White, alarm.ForegroundColor);
				Assert.Equal("alarm", alarm.ToolTipText);
				Assert.NotNull(alarm.Icon);
			}
		}

		[Fact]
		public void StandardProviderGivesTimeAndLockTextsAndNothingForAnUnknownName()
		{
			StatusBarEx bar = new StatusBarEx();
			using (ShowForm(bar))
			{
				StatusBarManager.Initialize(bar);
				Assert.Equal("CAPS", bar.Panels[2].Text);
				Assert.Equal("Num", bar.Panels[3].Text);

				// The time panel is only checked once its text is non-empty.
				Assert.True(UI.PumpUntil(() => !string.IsNullOrEmpty(bar.Panels[1].Text)));
				// ParseExact throws when the text does not match the format, and that alone fails
				// the test, so no Assert is needed here or on the next line.
				DateTime.ParseExact(bar.Panels[0].Text, "HH:mm:ss", CultureInfo.CurrentCulture);
				DateTime.ParseExact(bar.Panels[1].Text, "t", CultureInfo.CurrentCulture);
				Assert.Equal(DateTime.Now.ToLongDateString(), bar.Panels[1].ToolTipText);
				// Weather names contents that the provider does not have, so the panel is left
				// with no text and no icon.
				Assert.True(string.IsNullOrEmpty(bar.Panels[4].Text));
				Assert.Null(((StatusBarPanelEx)bar.Panels[4]).Icon);
			}
		}

		[Fact]
		public void SerializedConfigurationReadsBackToTheSamePanelsAndProviders()
		{
			string file = Path.GetTempFileName();
			try
			{
				// GetTempFileName has already created the file. Serialize writes the current
				// configuration into it, and its root element is then handed to the section
				// handler's Create with no parent or context.
				StatusBarConfiguration.Instance.Serialize(file);
				XmlDocument document = new XmlDocument();
				document.Load(file);
				StatusBarConfiguration copy = (StatusBarConfiguration)new StatusBarSectionHandler().Create(null, null, document.DocumentElement);

				Assert.Equal(Describe(StatusBarConfiguration.Instance), Describe(copy));
				// Describe's fields in order: contents name, provider, AutoSize, BorderStyle,
				// Alignment, MinWidth, Width, then each parameter. So the Time panel reads as
				// Contents, None, Left, 30 and 100, with the format parameter HH:mm:ss.
				Assert.Contains("Time||Contents|None|Left|30|100|format=HH:mm:ss", Describe(copy));
			}
			finally
			{
				// Runs even when an assertion fails, so the temporary file is always removed.
				File.Delete(file);
			}
		}

		/// <summary>
		/// Flattens a configuration into one string so that two configurations compare in a single
		/// Assert.Equal. It writes the default provider name first, then one name=type line per
		/// provider, then one line per panel of seven |-joined fields with |name=value appended for
		/// each contents parameter.
		/// </summary>
		private static string Describe(StatusBarConfiguration configuration)
		{
			string text = configuration.DefaultProviderName + Environment.NewLine;
			foreach (PanelContentsProviderSettings provider in configuration.PanelContentsProviders)
				text += provider.Name + "=" + provider.Type + Environment.NewLine;
			foreach (PanelDescription panel in configuration.PanelDescriptions)
			{
				text += string.Join("|", panel.ContentsName, panel.ContentsProvider, panel.AutoSize,
					panel.BorderStyle, panel.Alignment, panel.MinWidth, panel.Width);
				NameValueCollection parameters = panel.ContentsParameters;
				foreach (string name in parameters)
					text += "|" + name + "=" + parameters[name];
				text += Environment.NewLine;
			}
			return text;
		}

		/// <summary>
		/// The config holds only providers, and the second one names a type in an assembly that
		/// does not exist. An AppDomain's configuration file is fixed when the domain is created,
		/// so Initialize runs in a new domain that reads this file.
		/// </summary>
		[Fact]
		public void ProviderWhoseTypeDoesNotLoadMakesInitializeThrow()
		{
			string config = Path.Combine(Path.GetTempPath(), "KRCStatusBar.BrokenProvider.config");
			File.WriteAllText(config,
				"<configuration><configSections><section name='statusBarConfiguration' " +
				"type='BelneVel.KRCStatusBar.Configuration.StatusBarSectionHandler, KRCStatusBar' /></configSections>" +
				"<statusBarConfiguration><contentsProviders>" +
				"<provider name='standard' type='BelneVel.KRCPanelProvider.StandardPanelProvider, KRCPanelProvider' />" +
				"<provider name='broken' type='Missing.Provider, MissingAssembly' />" +
				"</contentsProviders></statusBarConfiguration></configuration>");
			AppDomainSetup setup = new AppDomainSetup();
			// Same application base, so the new domain resolves the status bar assemblies from the
			// test directory.
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain("broken provider", null, setup);
			try
			{
				// DoCallBack runs Initialize inside the other domain. The ConfigurationException
				// crosses back, and its message must name both the provider and its type.
				ConfigurationException e = Assert.Throws<ConfigurationException>(() => domain.DoCallBack(InitializeStatusBarEx));
				Assert.Contains("broken", e.Message);
				Assert.Contains("Missing.Provider", e.Message);
			}
			finally
			{
				// The domain is unloaded before the config file it read is deleted, even if an
				// assertion failed.
				AppDomain.Unload(domain);
				File.Delete(config);
			}
		}

		/// <summary>
		/// Static, so the callback delegate carries no instance across the domain boundary.
		/// </summary>
		private static void InitializeStatusBarEx()
		{
			StatusBarManager.Initialize(new StatusBarEx());
		}

		[Fact]
		public void InitializeMakesStatusBarAdvPanelsThatTheRefreshUpdates()
		{
			StatusBarAdv bar = new StatusBarAdv();
			bar.Dock = DockStyle.Bottom;
			bar.Height = 24;
			using (ShowForm(bar))
			{
				StatusBarManager.Initialize(bar);

				StatusBarAdvPanel[] panels = bar.Panels;
				Assert.Equal(6, panels.Length);
				// Initialize makes panels of the derived StatusBarAdvPanel2 type, not plain
				// StatusBarAdvPanel.
				Assert.All(panels, panel => Assert.IsType<StatusBarAdvPanel2>(panel));
				Assert.True(UI.PumpUntil(() => bar.BackgroundColor != null && panels[0].Text.Length > 0));
				Assert.Equal(Color.Navy, bar.BackgroundColor.BackColor);
				Assert.Equal("Door open", panels[5].Text);
				Assert.Equal(Color.Red, panels[5].BackColor);
				Assert.Equal(Color.White, panels[5].ForeColor);
				Assert.NotNull(panels[5].Icon);
				// A StatusBarAdvPanel has no tooltip property, so the text is read from the
				// ToolTip held in StatusBarManager's private static field.
				ToolTip toolTip = (ToolTip)typeof(StatusBarManager).GetField("toolTip", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
				Assert.Equal("alarm", toolTip.GetToolTip(panels[5]));

				Size text = panels[0].CreateGraphics().MeasureString(panels[0].Text, panels[0].Font).ToSize();
				// The Time panel is sized to its contents: measured text width plus 10. For
				// example, text measuring 52 pixels gives a width of 62.
				Assert.Equal(text.Width + 10, panels[0].Width);
				Assert.Equal(20, panels[1].Width);
				// StatusBarAdv lays panels out left to right from x = 0, so panel 1 starts where
				// panel 0 ends.
				Assert.Equal(panels[0].Width, panels[1].Left);
			}
		}

		[Fact]
		public void ContentsFlagOnlyTheValuesThatChanged()
		{
			NameValueCollection parameter = new NameValueCollection();
			parameter["text"] = "Door open";
			PanelContents contents = new AlarmPanelProvider().GetPanelContents("Alarm", parameter);
			// Only Text is flagged, from the constructor. Set then ignores the equal Text
			// assignment below, so nothing is flagged after ResetChanges.
			Assert.Equal(PanelContentsProperties.Text, contents.Changes);
			contents.ResetChanges();
			contents.Text = "Door open";
			Assert.False(contents.AnyChanges);

			contents.Refresh();
			Assert.Equal(PanelContentsProperties.BackgroundColor | PanelContentsProperties.ForegroundColor | PanelContentsProperties.BorderColor
				| PanelContentsProperties.ToolTipText | PanelContentsProperties.Icon, contents.Changes);
			contents.ResetChanges();
			// The second Refresh stores the same five values again, so Set's equality test leaves
			// every flag clear.
			contents.Refresh();
			Assert.False(contents.AnyChanges);
		}

		[DllImport("libX11.so.6")]
		private static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")]
		private static extern bool XkbLockModifiers(IntPtr display, uint deviceSpec, uint affect, uint values);
		[DllImport("libX11.so.6")]
		private static extern int XCloseDisplay(IntPtr display);

		/// <summary>
		/// Xlib's values for the core keyboard device and the Lock modifier bit.
		/// </summary>
		private const uint XkbUseCoreKbd = 0x0100;
		private const uint LockMask = 2;

		[Fact]
		public void CapsPanelIsDrawnInControlTextWhileCapsLockIsOn()
		{
			StatusBarEx bar = new StatusBarEx();
			using (ShowForm(bar))
			{
				StatusBarManager.Initialize(bar);
				StatusBarPanelEx caps = (StatusBarPanelEx)bar.Panels[2];
				IntPtr display = XOpenDisplay(IntPtr.Zero);
				try
				{
					XkbLockModifiers(display, XkbUseCoreKbd, LockMask, LockMask);
					// Closing the display sends the queued lock request before the wait starts.
					XCloseDisplay(display);
					Assert.True(UI.PumpUntil(() => caps.ForegroundColor == SystemColors.ControlText));
				}
				finally
				{
					// The first display is already closed, so a new one is opened. Because this
					// runs in finally, Caps Lock is switched off even when the wait fails.
					display = XOpenDisplay(IntPtr.Zero);
					XkbLockModifiers(display, XkbUseCoreKbd, LockMask, 0);
					XCloseDisplay(display);
				}
				Assert.True(UI.PumpUntil(() => caps.ForegroundColor == SystemColors.GrayText));
			}
		}
	}

	/// <summary>
	/// A provider of the tests: its Alarm contents set every property the panels apply.
	/// </summary>
	public sealed class AlarmPanelProvider : IPanelContentsProvider
	{
		/// <summary>
		/// Returns Alarm contents whatever name is asked for. A missing text parameter gives null,
		/// which equals the unset Text, so nothing is flagged.
		/// </summary>
		public PanelContents GetPanelContents(string contentsName, NameValueCollection parameter)
		{
			return new AlarmPanelContents(parameter["text"]);
		}

		private sealed class AlarmPanelContents : PanelContents
		{
			public AlarmPanelContents(string text)
			{
				this.Text = text;
			}

			/// <summary>
			/// Every value is constant, which is what lets a repeated Refresh flag nothing.
			/// </summary>
			public override void Refresh()
			{
				this.BackgroundColor = Color.Red;
				this.ForegroundColor = Color.White;
				this.BorderColor = Color.Navy;
				this.ToolTipText = "alarm";
				this.Icon = SystemIcons.Warning;
			}
		}
	}
}
