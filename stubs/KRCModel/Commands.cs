// Stand-in for the robot controller's object model: the command channel to the controller.
namespace BelneVel.KRCModel.Commands
{
	/// <summary>
	/// The channel that commands to the robot controller go through.
	/// </summary>
	public interface ICommands
	{
	}
}
