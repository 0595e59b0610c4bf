// Stand-in for the robot controller's object model: the messages shown to the operator.
using System;
using System.Collections.ObjectModel;

namespace BelneVel.KRCModel.Utilities
{
	/// <summary>
	/// One message for the operator.
	/// </summary>
	public class MessageData
	{
		public readonly string Text;

		public MessageData(string text)
		{
			this.Text = text;
		}
	}

	/// <summary>
	/// The operator's messages; each one added is also written to the console.
	/// </summary>
	public class MessageList : Collection<MessageData>
	{
		protected override void InsertItem(int index, MessageData item)
		{
			base.InsertItem(index, item);
			Console.WriteLine("Message: " + item.Text);
		}
	}
}
