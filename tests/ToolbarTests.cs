/*
 * Gives each test a fresh form holding both toolbars: the panel-keys toolbar initialized with a
 * new model, the pin toolbar without one. Tests call UI.Click with a toolbar and a button index,
 * then check the button state, the KcpKeys flags, console output or the model's messages. The
 * robot is the one shared RobotImpl.Instance, so the constructor resets its mode and start keys,
 * and Dispose closes the form after each test.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BelneVel.HmiToolbarCtrl;
using BelneVel.KRCModel;
using BelneVel.KRCModel.Io.Simple;
using BelneVel.KRCModel.Robot;
using Xunit;

namespace BelneVel.Tests
{
	/// <summary>
	/// The toolbars in a shown form, driving the robot stand-in. Panel-keys buttons: 0 Stop,
	/// 2 Start plus, 3 Start minus, 5 Safety, 7 operation mode.
	/// </summary>
	public class ToolbarTests : IDisposable
	{
		/// <summary>
		/// Indexes into the panel-keys toolbar's Buttons; the pin toolbar's button is index 0.
		/// </summary>
		private const int Stop = 0, StartPlus = 2, StartMinus = 3, Safety = 5, OprMode = 7;

		/// <summary>
		/// A static singleton, so its mode, interpreters and key flags outlive each test.
		/// </summary>
		private readonly RobotImpl robot = RobotImpl.Instance;
		private readonly KcpKeys keys = RobotImpl.Instance.Kcp.Keys;
		private readonly KRCModelImpl model = new KRCModelImpl(null);
		private readonly Form form = new Form();
		private readonly HmiToolbarKcpKeys kcpKeys = new HmiToolbarKcpKeys();
		private readonly HmiToolbarPin pin = new HmiToolbarPin();

		public ToolbarTests()
		{
			this.robot.ModeOperation = OperationModes.OpT1;
			// Releasing is never refused, because SendStart throws only for a press in EXT. These
			// calls therefore clear both pressed flags whatever an earlier test left.
			this.keys.StartPlus(true);
			this.keys.StartMinus(true);
			this.pin.Left = 300;
			this.form.Controls.Add(this.kcpKeys);
			this.form.Controls.Add(this.pin);
			this.kcpKeys.Initialize(this.model);
			this.pin.Initialize(null);
			this.form.Show();
		}

		public void Dispose()
		{
			this.form.Dispose();
		}

		private ToolBarButton Button(Control toolbar, int index)
		{
			// The cast requires the toolbar control's first child to be a ToolBar.
			return ((ToolBar)toolbar.Controls[0]).Buttons[index];
		}

		[Fact]
		public void StopReleasesTheStartTogglesThenSendsStopPressedAndReleased()
		{
			UI.Click(this.kcpKeys, StartPlus);
			StringWriter console = new StringWriter();
			// The real console writer is kept so that finally can restore it even if the click
			// throws.
			TextWriter stdout = Console.Out;
			Console.SetOut(console);
			try
			{
				UI.Click(this.kcpKeys, Stop);
			}
			finally
			{
				Console.SetOut(stdout);
			}
			Assert.False(this.Button(this.kcpKeys, StartPlus).Pushed);
			Assert.False(this.keys.StartPlusPressed);
			// The pushed Start plus is released before Stop is sent, and Stop is sent as a press
			// followed by a release.
			Assert.Equal("KCP key StartPlus released" + Environment.NewLine + "KCP key Stop pressed" + Environment.NewLine + "KCP key Stop released" + Environment.NewLine, console.ToString());
		}

		[Fact]
		public void StartPlusAndStartMinusAreNeverBothPushed()
		{
			UI.Click(this.kcpKeys, StartPlus);
			Assert.True(this.keys.StartPlusPressed);

			// Pushing Start minus releases Start plus first, both the button and the key flag.
			UI.Click(this.kcpKeys, StartMinus);
			Assert.False(this.Button(this.kcpKeys, StartPlus).Pushed);
			Assert.False(this.keys.StartPlusPressed);
			Assert.True(this.keys.StartMinusPressed);

			UI.Click(this.kcpKeys, StartMinus);
			Assert.False(this.keys.StartMinusPressed);
		}

		[Fact]
		public void StartKeyRefusedInExtBecomesAMessage()
		{
			this.robot.ModeOperation = OperationModes.OpExt;
			// In EXT the press throws inside SendStart before Send, so the flag stays false. The
			// toolbar turns the refusal into the model's single message.
			UI.Click(this.kcpKeys, StartPlus);
			Assert.False(this.keys.StartPlusPressed);
			Assert.Contains("EXT", Assert.Single(this.model.Messages).Text);
		}

		[Fact]
		public void SafetyToggleReportsItsPushedState()
		{
			bool reported = false;
			this.kcpKeys.SafetyButtonStateChanged += delegate(object sender, ToolBarButtonStateChangedEventArgs e) { reported = e.buttonPushed; };
			UI.Click(this.kcpKeys, Safety);
			Assert.True(reported);
			Assert.True(this.kcpKeys.SafetyButtonPushed);
			UI.Click(this.kcpKeys, Safety);
			Assert.False(reported);
			Assert.False(this.kcpKeys.SafetyButtonPushed);
		}

		[Fact]
		public void OperationModeButtonMenuAndRobotStayInStep()
		{
			ToolBarButton button = this.Button(this.kcpKeys, OprMode);
			Menu.MenuItemCollection menu = button.DropDownMenu.MenuItems;
			OperationModes[] cycle = { OperationModes.OpT2, OperationModes.OpAut, OperationModes.OpExt, OperationModes.OpT1 };
			// Each click moves one mode on: T1 to T2, Aut, EXT and back to T1. For i = 0 the mode
			// is T2, so mode = 1, ImageIndex = 5 and menu item 1 is checked. For i = 3 it is T1,
			// ImageIndex 4 and item 0.
			for (int i = 0; i < cycle.Length; i++)
			{
				UI.Click(this.kcpKeys, OprMode);
				Assert.Equal(cycle[i], this.robot.ModeOperation);
				int mode = (i + 1) % 4;
				Assert.Equal(4 + mode, button.ImageIndex);
				Assert.True(menu[mode].Checked);
			}

			menu[2].PerformClick();
			Assert.Equal(OperationModes.OpAut, this.robot.ModeOperation);

			// Setting the mode on the robot alone moves the image and the checked menu item as
			// well.
			this.robot.ModeOperation = OperationModes.OpT2;
			Assert.Equal(5, button.ImageIndex);
			Assert.True(menu[1].Checked);
			Assert.False(menu[2].Checked);
		}

		[Fact]
		public void ProgramLeavingRunningReleasesTheStartToggles()
		{
			// Interpreter 1 runs the robot program.
			Interpreter interpreter = this.robot.Interpreters[1];
			interpreter.ProgramState = Interpreter.ProStates.Running;
			UI.Click(this.kcpKeys, StartMinus);

			// Leaving Running releases the pushed start button and its key.
			interpreter.ProgramState = Interpreter.ProStates.Stopped;
			Assert.False(this.Button(this.kcpKeys, StartMinus).Pushed);
			Assert.False(this.keys.StartMinusPressed);
		}

		[Fact]
		public void TooltipsComeFromTheLanguageFileAndFollowTheLanguage()
		{
			// A text missing from Language.tsv comes back as its key, so these values show that
			// the entries were found.
			Assert.Equal("Start forwards", this.Button(this.kcpKeys, StartPlus).ToolTipText);
			Assert.Equal("Pin toolbar", this.Button(this.pin, 0).ToolTipText);

			// Only this test's model changes language; each test builds a new model that starts in
			// English.
			this.model.Language.CurrentLanguage = "de";
			Assert.Equal("Start vorwärts", this.Button(this.kcpKeys, StartPlus).ToolTipText);
			Assert.Equal("Betriebsart", this.Button(this.kcpKeys, OprMode).ToolTipText);
		}

		[Fact]
		public void PinToggleSwapsItsImageAndReportsItsPushedState()
		{
			bool reported = false;
			this.pin.PinButtonStateChanged += delegate(object sender, ToolBarButtonStateChangedEventArgs e) { reported = e.buttonPushed; };
			ToolBarButton button = this.Button(this.pin, 0);

			UI.Click(this.pin, 0);
			Assert.True(reported);
			Assert.True(this.pin.PinButtonPushed);
			// The pin's image switches between index 0 when released and 1 when pushed.
			Assert.Equal(1, button.ImageIndex);

			UI.Click(this.pin, 0);
			Assert.False(reported);
			Assert.Equal(0, button.ImageIndex);
		}
	}
}
