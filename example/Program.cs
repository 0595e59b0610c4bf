/*
 * Builds a window with the panel-keys and pin toolbars side by side and a status bar along the
 * bottom, then runs the message loop. Each toolbar is added to the form, then initialized without
 * a model, and its toggle event prints the pushed state to the console. The first argument picks
 * the status bar type. Either bar is added to the form before it is passed to
 * StatusBarManager.Initialize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelneVel.HmiToolbarCtrl;
using BelneVel.KRCStatusBar;
using Syncfusion.Windows.Forms.Tools;

namespace BelneVel.Example
{
	/// <summary>
	/// A host of the operator-panel controls: the panel-keys and pin toolbars above, the status
	/// bar from App.config below (a StatusBarAdv when started with the argument adv).
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			Form form = new Form();
			form.Text = "Operator panel";
			form.ClientSize = new Size(480, 120);

			HmiToolbarKcpKeys kcpKeys = new HmiToolbarKcpKeys();
			HmiToolbarPin pin = new HmiToolbarPin();
			// Leaves a 16-pixel gap after the panel-keys toolbar's right edge.
			pin.Left = kcpKeys.Right + 16;
			form.Controls.Add(kcpKeys);
			form.Controls.Add(pin);
			kcpKeys.Initialize(null);
			pin.Initialize(null);
			kcpKeys.SafetyButtonStateChanged += new ToolBarButtonStateChangedEventHandler(OnSafetyButtonStateChanged);
			pin.PinButtonStateChanged += new ToolBarButtonStateChangedEventHandler(OnPinButtonStateChanged);

			// Any other first argument, or none at all, gives the StatusBarEx.
			if (args.Length > 0 && args[0] == "adv")
			{
				StatusBarAdv statusBar = new StatusBarAdv();
				statusBar.Dock = DockStyle.Bottom;
				statusBar.Height = 24;
				form.Controls.Add(statusBar);
				// Only this bar is given a dock and height here; the StatusBarEx keeps its own.
				StatusBarManager.Initialize(statusBar);
			}
			else
			{
				StatusBarEx statusBar = new StatusBarEx();
				form.Controls.Add(statusBar);
				StatusBarManager.Initialize(statusBar);
			}

			Application.Run(form);
		}

		private static void OnSafetyButtonStateChanged(object sender, ToolBarButtonStateChangedEventArgs e)
		{
			Console.WriteLine("Safety button pushed: " + e.buttonPushed);
		}

		private static void OnPinButtonStateChanged(object sender, ToolBarButtonStateChangedEventArgs e)
		{
			Console.WriteLine("Pin button pushed: " + e.buttonPushed);
		}
	}
}
