/*
 * Defines the handler signature that takes a sender and ToolBarButtonStateChangedEventArgs, and
 * returns nothing.
 */
namespace BelneVel.HmiToolbarCtrl
{
	public delegate void ToolBarButtonStateChangedEventHandler( object sender, ToolBarButtonStateChangedEventArgs e );

}
