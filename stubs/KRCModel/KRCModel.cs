// Stand-in for the robot controller's object model (namespace BelneVel.KRCModel): the real library
// fronts the robot controller and can't be had. Only the members that the toolbars call are here.
using System;
using System.ComponentModel;
using BelneVel.KRCModel.Commands;
using BelneVel.KRCModel.Utilities;

namespace BelneVel.KRCModel
{
	/// <summary>
	/// The parts of the model that the toolbars use.
	/// </summary>
	public interface IKRCModel
	{
		Language.LanguageDatabase Language { get; }
		MessageList Messages { get; }
	}

	/// <summary>
	/// A model of its own language database and message list; the robot is RobotImpl.Instance.
	/// </summary>
	public class KRCModelImpl : IKRCModel
	{
		private readonly Language.LanguageDatabase language = new Language.LanguageDatabase();
		private readonly MessageList messages = new MessageList();

		/// <summary>
		/// The stand-in sends no commands, so the command channel is not used.
		/// </summary>
		public KRCModelImpl(ICommands commands)
		{
		}

		public Language.LanguageDatabase Language
		{
			get { return this.language; }
		}

		public MessageList Messages
		{
			get { return this.messages; }
		}

		/// <summary>
		/// Language changes raised on another thread are handed to this object's thread.
		/// </summary>
		public void SetSynchronizeInvoke(ISynchronizeInvoke synchronizeInvoke)
		{
			this.language.SynchronizeInvoke = synchronizeInvoke;
		}
	}

	/// <summary>
	/// A refusal of the robot controller, with the message that says why.
	/// </summary>
	public class KRCException : Exception
	{
		public readonly MessageData MessageData;

		public KRCException(MessageData messageData) : base(messageData.Text)
		{
			this.MessageData = messageData;
		}
	}
}
