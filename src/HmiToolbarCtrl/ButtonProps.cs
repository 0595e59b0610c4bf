/*
 * Carries a single Pushed flag in a value type, so each copy holds its own flag.
 */
namespace BelneVel.HmiToolbarCtrl
{
	public struct ButtonProps
	{
		public bool Pushed;
	}

}
