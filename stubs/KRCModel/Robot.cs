// Stand-in for the robot controller's object model: the one robot, its operation mode, its
// interpreters and its panel keys. It drives no controller; it keeps the state it is given.
using System;
using BelneVel.KRCModel.Io.Simple;

namespace BelneVel.KRCModel.Robot
{
	public enum OperationModes
	{
		OpT1,
		OpT2,
		OpAut,
		OpExt
	}

	public delegate void ModeOperationChangedEventHandler(object sender, ModeOperationChangedEventArgs e);

	public class ModeOperationChangedEventArgs : EventArgs
	{
		public readonly OperationModes NewModeOp;

		public ModeOperationChangedEventArgs(OperationModes newModeOp)
		{
			this.NewModeOp = newModeOp;
		}
	}

	public interface IRobot
	{
		OperationModes ModeOperation { get; set; }
		event ModeOperationChangedEventHandler ModeOperationChanged;
		Interpreter[] Interpreters { get; }
		Kcp Kcp { get; }
	}

	/// <summary>
	/// The robot, starting in T1.
	/// </summary>
	public sealed class RobotImpl : IRobot
	{
		public static readonly RobotImpl Instance = new RobotImpl();

		private OperationModes modeOperation = OperationModes.OpT1;
		/// <summary>
		/// Interpreter 0 runs the submit program, interpreter 1 the robot program.
		/// </summary>
		private readonly Interpreter[] interpreters = new Interpreter[] { new Interpreter(), new Interpreter() };
		private readonly Kcp kcp;

		private RobotImpl()
		{
			this.kcp = new Kcp(this);
		}

		public event ModeOperationChangedEventHandler ModeOperationChanged;

		/// <summary>
		/// Setting another mode stores it and raises ModeOperationChanged with it.
		/// </summary>
		public OperationModes ModeOperation
		{
			get { return this.modeOperation; }
			set
			{
				if (this.modeOperation == value)
					return;
				this.modeOperation = value;
				if (this.ModeOperationChanged != null)
					this.ModeOperationChanged(this, new ModeOperationChangedEventArgs(value));
			}
		}

		public Interpreter[] Interpreters
		{
			get { return this.interpreters; }
		}

		public Kcp Kcp
		{
			get { return this.kcp; }
		}
	}

	/// <summary>
	/// A program interpreter; its program state is set from outside, as the controller would.
	/// </summary>
	public class Interpreter
	{
		public enum ProStates
		{
			Free,
			Reset,
			Running,
			Stopped,
			End
		}

		public delegate void ProgramStateChangedEventHandler(object sender, ProgramStateChangedEventArgs e);

		public class ProgramStateChangedEventArgs : EventArgs
		{
			public readonly ProStates NewProState;

			public ProgramStateChangedEventArgs(ProStates newProState)
			{
				this.NewProState = newProState;
			}
		}

		private ProStates programState = ProStates.Free;

		public event ProgramStateChangedEventHandler ProgramStateChanged;

		/// <summary>
		/// A change raises ProgramStateChanged with the new state.
		/// </summary>
		public ProStates ProgramState
		{
			get { return this.programState; }
			set
			{
				if (this.programState == value)
					return;
				this.programState = value;
				if (this.ProgramStateChanged != null)
					this.ProgramStateChanged(this, new ProgramStateChangedEventArgs(value));
			}
		}
	}
}
