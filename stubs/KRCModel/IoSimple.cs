// Stand-in for the robot controller's object model: the keys of the robot's control panel.
// Each key call is kept as the key's last state and written to the console.
using System;
using BelneVel.KRCModel.Robot;
using BelneVel.KRCModel.Utilities;

namespace BelneVel.KRCModel.Io.Simple
{
	/// <summary>
	/// The robot's control panel.
	/// </summary>
	public class Kcp
	{
		private readonly KcpKeys keys;

		internal Kcp(IRobot robot)
		{
			this.keys = new KcpKeys(robot);
		}

		public KcpKeys Keys
		{
			get { return this.keys; }
		}
	}

	/// <summary>
	/// Each key takes the released flag: false when pressed, true when released.
	/// </summary>
	public class KcpKeys
	{
		private readonly IRobot robot;

		internal KcpKeys(IRobot robot)
		{
			this.robot = robot;
		}

		public bool StopPressed { get; private set; }
		public bool StartPlusPressed { get; private set; }
		public bool StartMinusPressed { get; private set; }

		public void Stop(bool released)
		{
			this.StopPressed = Send("Stop", released);
		}

		public void StartPlus(bool released)
		{
			this.StartPlusPressed = this.SendStart("StartPlus", released);
		}

		public void StartMinus(bool released)
		{
			this.StartMinusPressed = this.SendStart("StartMinus", released);
		}

		/// <summary>
		/// In EXT mode the robot is started from outside, so a start key press is refused.
		/// </summary>
		private bool SendStart(string key, bool released)
		{
			if (!released && this.robot.ModeOperation == OperationModes.OpExt)
				throw new KRCException(new MessageData(key + " refused: the start keys are locked in EXT mode"));
			return Send(key, released);
		}

		private static bool Send(string key, bool released)
		{
			Console.WriteLine("KCP key {0} {1}", key, released ? "released" : "pressed");
			return !released;
		}
	}
}
