using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Windows Forms and the status bar manager's one bar per process want one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelneVel.Tests
{
	/// <summary>
	/// What a host and its user do to the controls: pump messages, click toolbar buttons.
	/// </summary>
	internal static class UI
	{
		/// <summary>
		/// Pumps messages until the condition holds, five seconds at most; returns the condition.
		/// </summary>
		public static bool PumpUntil(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < 5000)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return condition();
		}

		/// <summary>
		/// Clicks a button as the ToolBar does: a toggle button changes its pushed state first,
		/// then ButtonClick is raised.
		/// </summary>
		public static void Click(Control toolbarControl, int buttonIndex)
		{
			ToolBar toolBar = (ToolBar)toolbarControl.Controls[0];
			ToolBarButton button = toolBar.Buttons[buttonIndex];
			if (button.Style == ToolBarButtonStyle.ToggleButton)
				button.Pushed = !button.Pushed;
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(button) });
		}
	}
}
