/*
 * Carries a toolbar toggle button's pushed state to subscribers of the safety and pin state-change
 * events.
 */
using System;

namespace BelneVel.HmiToolbarCtrl
{
	public class ToolBarButtonStateChangedEventArgs : System.EventArgs 
	{
		public bool buttonPushed;
		public ToolBarButtonStateChangedEventArgs(bool btnState)
		{
			this.buttonPushed = btnState;
		}
	}
}
