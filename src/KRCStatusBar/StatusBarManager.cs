/*
 * Static coordinator that builds the status-bar panels from StatusBarConfiguration and keeps them
 * current. The static constructor creates each configured contents provider through the factory.
 * Initialize then binds either a StatusBarEx or a StatusBarAdv, fills it with one panel per
 * PanelDescription, and hooks up a 100 ms timer, Application.Idle and system clock changes. Timer
 * and idle both lead to Refresh, which is throttled by _lastRefresh and updates the panels of
 * whichever bar kind was bound. _statusBar, _lastRefresh and _refreshTimer are shared static
 * state, so a later Initialize call overwrites the bar the earlier one stored.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Configuration;
using System.Windows.Forms;
using BelneVel.KRCStatusBar;
using BelneVel.KRCStatusBar.Configuration;

namespace BelneVel.KRCStatusBar
{
	/// <summary>
	/// Summary description for StatusBarManager.
	/// </summary>
	public sealed class StatusBarManager
	{
		#region NestedType: PanelParam
		/// <summary>
		/// Put in each StatusBarAdvPanel's Tag, so RefreshPanel can reach the panel's description
		/// (for AutoSize) and the contents object that feeds it.
		/// </summary>
		private class PanelParam
		{
			internal readonly PanelDescription PanelDescription;
			internal readonly PanelContents PanelContents;
			public PanelParam(PanelDescription panelDescription, PanelContents panelContents)
			{
				this.PanelDescription = panelDescription;
				this.PanelContents = panelContents;
			}
		}
		#endregion

		#region static

		/// <summary>
		/// Typed as Control because it holds either bar kind; Refresh picks its branch from the
		/// runtime type.
		/// </summary>
		private static System.Windows.Forms.Control _statusBar = null;
		private static bool _isInitialized = false;
		/// <summary>
		/// Kept so that a provider failure in the static constructor is raised again from
		/// Initialize, instead of escaping the type initializer.
		/// </summary>
		private static Exception _initException = null;

		private static string _defaultProviderName = string.Empty;
		/// <summary>
		/// Time of the last refresh. CheckTime measures elapsed time against it, and a system clock
		/// change resets it to now.
		/// </summary>
		private static DateTime _lastRefresh = DateTime.Now;
		private static System.Windows.Forms.Timer _refreshTimer;

		/// <summary>
		/// The flag becomes true only if every provider was created. On any exception it stays
		/// false and the exception is stored.
		/// </summary>
		static StatusBarManager()
		{
			try
			{
				InitAllProviders();
				_isInitialized = true;
			}
			catch (Exception ex)
			{
				_initException = ex;
			}
		}
		private static ToolTip toolTip = new ToolTip();

		#endregion
		#region creation
		private StatusBarManager()
		{
		}

        public static void Initialize(StatusBarEx statusBar)
        {
            // The bar is stored before the initialization check, so _statusBar refers to it even
            // when the saved exception is thrown next.
            if (statusBar == null) throw new ArgumentNullException("statusBar");
            _statusBar = statusBar;
            // Throws the exception saved by the static constructor; then no panels are built and
            // no timer starts.
            if (!_isInitialized) throw _initException;
            InitAllPanels();

            _refreshTimer = new System.Windows.Forms.Timer();
            _refreshTimer.Enabled = true;
            // The timer ticks every 100 ms, but OnTimer refreshes only once 500 ms have passed
            // since the last refresh.
            _refreshTimer.Interval = 100;
            _refreshTimer.Tick += new EventHandler(OnTimer);

            Application.Idle += new EventHandler(OnIdle);
            Microsoft.Win32.SystemEvents.TimeChanged += new EventHandler(OnSystemTimeChanged);
        }

        public static void Initialize(Syncfusion.Windows.Forms.Tools.StatusBarAdv statusBar)
        {
            if (statusBar == null) throw new ArgumentNullException("statusBar");
            _statusBar = statusBar;
            // ChildConstraints makes the bar honour the preferred sizes set for each panel in
            // InitAllAdvPanels.
            statusBar.Alignment = Syncfusion.Windows.Forms.Tools.FlowAlignment.ChildConstraints;
            if (!_isInitialized) throw _initException;
            InitAllAdvPanels();

            _refreshTimer = new System.Windows.Forms.Timer();
            _refreshTimer.Enabled = true;
            _refreshTimer.Interval = 100;
            _refreshTimer.Tick += new EventHandler(OnTimer);

            Application.Idle += new EventHandler(OnIdle);
            Microsoft.Win32.SystemEvents.TimeChanged += new EventHandler(OnSystemTimeChanged);
        }
		#endregion	
		#region InitAllProviders
		/// <summary>
		/// Walks the configured providers in order and creates each one through the factory, so a
		/// provider that cannot be created fails at type initialization. If DefaultProviderName is
		/// null or blank, the first provider becomes the default. For example, with providers A and
		/// B and no default, the name is set to "A", and B does not change it because the name is
		/// no longer blank.
		/// </summary>
		private static bool InitAllProviders()
		{
			StatusBarConfiguration configuration = null;
			PanelContentsProviderSettings provSettings = null;

			configuration = StatusBarConfiguration.Instance;
			try
			{
				_defaultProviderName = configuration.DefaultProviderName;
				foreach (PanelContentsProviderSettings provSettings1 in configuration.PanelContentsProviders)
				{
					provSettings = provSettings1;
					if (_defaultProviderName == null || _defaultProviderName.Trim().Length == 0) _defaultProviderName = provSettings.Name;
					PanelContentsProviderFactory.Create(provSettings.Name);
				}
				return true;
			}
			catch (Exception ex)
			{
				// The factory cache is cleared, and the error is wrapped in a
				// ConfigurationException that names the provider being processed when it failed.
				PanelContentsProviderFactory.ClearCache();
				// provSettings is still null if the failure happens before the first provider, for
				// example while reading the settings; then the name and type are left blank.
				throw new ConfigurationException(string.Format("ExceptionProviderInit {0}, {1}", provSettings?.Name, provSettings?.Type), ex);
			}
		}
        #endregion

        #region InitAllPanels
        /// <summary>
        /// Rebuilds the panels of a StatusBarEx from the configuration. If PanelDescriptions is
        /// null the existing panels are left as they are; otherwise they are cleared and recreated
        /// in configuration order.
        /// </summary>
        private static void InitAllPanels()
        {
            StatusBarConfiguration configuration = null;

            configuration = StatusBarConfiguration.Instance;
            PanelDescription[] panelDescriptions = configuration.PanelDescriptions;
            IPanelContentsProvider defaultProvider = PanelContentsProviderFactory.Create(_defaultProviderName);

            if (panelDescriptions != null)
            {
                ((StatusBarEx)_statusBar).Panels.Clear();
                for (int i = 0; i < panelDescriptions.Length; ++i)
                {
                    PanelDescription panelDescription = panelDescriptions[i];
                    IPanelContentsProvider provider;
                    // A panel whose ContentsProvider is null or whitespace uses the default
                    // provider; otherwise it uses the provider it names.
                    if (panelDescription.ContentsProvider != null && panelDescription.ContentsProvider.Trim().Length > 0)
                    {
                        provider = PanelContentsProviderFactory.Create(panelDescription.ContentsProvider);
                    }
                    else
                    {
                        provider = defaultProvider;
                    }
                    PanelContents panelContents = provider.GetPanelContents(panelDescription.ContentsName, panelDescription.ContentsParameters);
                    // The constructor already copies into the panel the properties the contents
                    // currently flags as changed.
                    StatusBarPanelEx panel = new StatusBarPanelEx(panelContents);
                    panel.Alignment = panelDescription.Alignment;
                    panel.AutoSize = panelDescription.AutoSize;
                    panel.BorderStyle = panelDescription.BorderStyle;
                    panel.MinWidth = panelDescription.MinWidth;
                    panel.Width = panelDescription.Width;

                    ((StatusBarEx)_statusBar).Panels.Add(panel);
                }
            }
        }
        #endregion

        #region InitAllAdvPanels
        /// <summary>
        /// Same flow as InitAllPanels, but for a StatusBarAdv. Each panel is a StatusBarAdvPanel2
        /// added to the bar's Controls, and it carries its description and contents in Tag.
        /// </summary>
        private static void InitAllAdvPanels()
        {
            StatusBarConfiguration configuration = null;

            configuration = StatusBarConfiguration.Instance;
            PanelDescription[] panelDescriptions = configuration.PanelDescriptions;
            IPanelContentsProvider defaultProvider = PanelContentsProviderFactory.Create(_defaultProviderName);

            if (panelDescriptions != null)
            {
                _statusBar.Controls.Clear();
                for (int i = 0; i < panelDescriptions.Length; ++i)
                {
                    PanelDescription panelDescription = panelDescriptions[i];
                    IPanelContentsProvider provider;
                    if (panelDescription.ContentsProvider != null && panelDescription.ContentsProvider.Trim().Length > 0)
                    {
                        provider = PanelContentsProviderFactory.Create(panelDescription.ContentsProvider);
                    }
                    else
                    {
                        provider = defaultProvider;
                    }
                    PanelContents panelContents = provider.GetPanelContents(panelDescription.ContentsName, panelDescription.ContentsParameters);
                    Syncfusion.Windows.Forms.Tools.StatusBarAdvPanel panel = new StatusBarAdvPanel2();
                    panel.Tag = new PanelParam(panelDescription, panelContents);
                    panel.PanelType = Syncfusion.Windows.Forms.Tools.StatusBarAdvPanelType.Panel;
                    panel.Alignment = panelDescription.Alignment;

                    // Contents keeps size-to-content with left alignment. None turns sizing off
                    // and aligns left, and Spring turns sizing off and uses Justify. Any other
                    // value leaves the panel's defaults.
                    switch (panelDescription.AutoSize)
                    {
                        case StatusBarPanelAutoSize.Contents:
                            panel.HAlign = Syncfusion.Windows.Forms.Tools.HorzFlowAlign.Left;
                            break;
                        case StatusBarPanelAutoSize.None:
                            panel.SizeToContent = false;
                            panel.HAlign = Syncfusion.Windows.Forms.Tools.HorzFlowAlign.Left;
                            break;
                        case StatusBarPanelAutoSize.Spring:
                            panel.SizeToContent = false;
                            panel.HAlign = Syncfusion.Windows.Forms.Tools.HorzFlowAlign.Justify;
                            break;
                    }

                    // Every handled style uses a Fixed3D border and differs only in Border3DStyle;
                    // None is shown as a flat 3D border.
                    switch (panelDescription.BorderStyle)
                    {
                        case StatusBarPanelBorderStyle.None:
                            panel.BorderStyle = BorderStyle.Fixed3D;
                            panel.Border3DStyle = Border3DStyle.Flat;
                            break;
                        case StatusBarPanelBorderStyle.Raised:
                            panel.BorderStyle = BorderStyle.Fixed3D;
                            panel.Border3DStyle = Border3DStyle.RaisedInner;
                            break;
                        case StatusBarPanelBorderStyle.Sunken:
                            panel.BorderStyle = BorderStyle.Fixed3D;
                            panel.Border3DStyle = Border3DStyle.SunkenInner;
                            break;
                    }

                    panel.Width = panelDescription.Width;
                    // The preferred size on the panel uses the configured Width. The size
                    // registered with the bar after adding the panel uses MinWidth. Both use the
                    // bar's current height.
                    panel.PreferredSize = new System.Drawing.Size(panelDescription.Width, _statusBar.Height);

                    _statusBar.Controls.Add(panel);
                    ((Syncfusion.Windows.Forms.Tools.StatusBarAdv)_statusBar).SetPreferredSize(panel,
                        new System.Drawing.Size(panelDescription.MinWidth, _statusBar.Height));
                }
            }
        }
        #endregion

        #region Event handlers
		/// <summary>
		/// Timer ticks refresh only after 500 ms and idle events after 100 ms since the last
		/// refresh. For example, after a refresh at t = 0, an idle event at t = 80 does nothing and
		/// one at t = 120 refreshes.
		/// </summary>
		private static void OnTimer(object sender, EventArgs ea)
		{
			if (CheckTime(500)) Refresh();
		}

		private static void OnIdle(object sender, EventArgs ea)
		{
			if (CheckTime(100)) Refresh();
		}

		/// <summary>
		/// If the clock is set back, now minus _lastRefresh goes negative and CheckTime would stay
		/// false until the clock catches up. Setting the time to now restarts the interval instead.
		/// </summary>
		private static void OnSystemTimeChanged(object sender, EventArgs ea)
		{
			_lastRefresh = DateTime.Now;
		}
		#endregion
		#region Refresh

		private static void Refresh()
		{
			// Nothing is done while the bar is gone, hidden or disabled, or while its top-level
			// control is not a visible, non-minimized Form.
			if (_statusBar == null || _statusBar.IsDisposed || _statusBar.Disposing || _statusBar.Visible == false || _statusBar.Enabled == false)
			return;

			Form topForm = _statusBar.TopLevelControl as Form;
			if (topForm == null || topForm.IsDisposed || topForm.Disposing || topForm.Visible == false || topForm.WindowState == FormWindowState.Minimized)
				return;

			// The timer is stopped during the update and started again afterwards, which restarts
			// its interval. _lastRefresh is set first, so throttling counts from the start of this
			// refresh.
			_refreshTimer.Stop();
			_lastRefresh = DateTime.Now;
			if (_statusBar is StatusBarEx)
			{
				RefreshPanels((StatusBarEx)_statusBar);
			}
			else
			{
				RefreshPanels((Syncfusion.Windows.Forms.Tools.StatusBarAdv)_statusBar);
			}

			_refreshTimer.Start();
		}

		private static void RefreshPanels(StatusBarEx statusBar)
		{
			// Exceptions are caught per panel, so one failing panel does not stop the others from
			// refreshing.
			foreach (StatusBarPanelEx panel in statusBar.Panels)
			{
				try
				{
					panel.Refresh();
				}
				catch(Exception ex)
				{
				    if(TraceSwitches.General.TraceError)
				    {
						Trace.Fail("StatusBarEx Refresh: ", ex.Message);
					}
				}
			}
		}

        private static void RefreshPanels(Syncfusion.Windows.Forms.Tools.StatusBarAdv statusBar)
        {
            foreach (Syncfusion.Windows.Forms.Tools.StatusBarAdvPanel sbap1 in statusBar.Panels)
            {
                try
                {
                    RefreshPanel(sbap1);
                }
                catch (Exception ex)
                {
                    if (TraceSwitches.General.TraceError)
                    {
                        Trace.Fail("StatusBarAdv Refresh: ", ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Panels without a PanelParam in Tag are ignored. For the others, only the properties
        /// flagged in Changes are pushed to the control, and then the flags are reset.
        /// </summary>
        private static void RefreshPanel(Syncfusion.Windows.Forms.Tools.StatusBarAdvPanel sbap)
        {
            PanelParam param = sbap.Tag as PanelParam;
            if (param != null)
            {
                param.PanelContents.Refresh();
                if (param.PanelContents.AnyChanges)
                {
                    if ((param.PanelContents.Changes & PanelContentsProperties.BackgroundColor) == PanelContentsProperties.BackgroundColor)
                    {
                        sbap.BackColor = param.PanelContents.BackgroundColor;
                    }
                    if ((param.PanelContents.Changes & PanelContentsProperties.ForegroundColor) == PanelContentsProperties.ForegroundColor)
                    {
                        sbap.ForeColor = param.PanelContents.ForegroundColor;
                    }
                    if ((param.PanelContents.Changes & PanelContentsProperties.Text) == PanelContentsProperties.Text)
                    {
                        // A content-sized panel is resized to the measured text, plus the icon
                        // width and 2, plus 10 px padding. For example, 60 px of text and a 16 px
                        // icon give 60 + 18 + 10 = 88.
                        if (param.PanelDescription.AutoSize == StatusBarPanelAutoSize.Contents)
                        {
                            Size size;
                            using (Graphics graphics = sbap.CreateGraphics())
                                size = graphics.MeasureString(param.PanelContents.Text, sbap.Font).ToSize();
                            if (param.PanelContents.Icon != null)
                                size.Width += param.PanelContents.Icon.Width + 2;
                            sbap.Width = size.Width + 10;
                        }
                        sbap.Text = param.PanelContents.Text;
                    }
                    if ((param.PanelContents.Changes & PanelContentsProperties.ToolTipText) == PanelContentsProperties.ToolTipText)
                    {
                        toolTip.SetToolTip(sbap, param.PanelContents.ToolTipText);
                    }
                    if ((param.PanelContents.Changes & PanelContentsProperties.Icon) == PanelContentsProperties.Icon)
                    {
                        Icon previousIcon = sbap.Icon;
                        if (param.PanelContents.Icon != null)
                        {
                            // The icon is cloned so the panel owns its copy, separate from the
                            // contents' icon; the copy it replaces is disposed.
                            sbap.Icon = (Icon)param.PanelContents.Icon.Clone();
                        }
                        else
                        {
                            sbap.Icon = null;
                        }
                        if (previousIcon != null) previousIcon.Dispose();
                    }
                    if ((param.PanelContents.Changes & PanelContentsProperties.BorderColor) == PanelContentsProperties.BorderColor)
                    {
                        // A border colour change recolours the whole bar's background, not just
                        // this panel.
                        Syncfusion.Windows.Forms.Tools.StatusBarAdv statusBarAdv = _statusBar as Syncfusion.Windows.Forms.Tools.StatusBarAdv;
                        if (statusBarAdv != null)
                            statusBarAdv.BackgroundColor = new Syncfusion.Drawing.BrushInfo(param.PanelContents.BorderColor);
                    }
                    param.PanelContents.ResetChanges();
                }
            }
        }
		#endregion

		#region CheckTime
		/// <summary>
		/// True once at least delay ms have passed since _lastRefresh. A negative span, as after
		/// the clock was set back, gives false.
		/// </summary>
		private static bool CheckTime(int delay)
		{
			DateTime now = DateTime.Now;

			TimeSpan ts = now - _lastRefresh;

			return (ts.TotalMilliseconds >= delay);
		}
		#endregion

	}
}
