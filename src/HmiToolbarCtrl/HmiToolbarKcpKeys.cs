/*
 * Extends the base toolbar with stop, start-plus, start-minus, safety and operation-mode buttons
 * that drive a robot's keypad keys and its operation mode. Every button click reaches one
 * dispatcher, which routes by button identity and turns model exceptions into messages. Initialize
 * must run after construction: it binds the robot singleton and subscribes to mode changes and to
 * interpreter 1's program-state changes. Those events update the mode button and menu, and release
 * pushed start toggles. The mode button's Tag holds the mode last shown, and the safety toggle is
 * reported through a custom event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using BelneVel.KRCModel;
using BelneVel.KRCModel.Robot;
using BelneVel.KRCModel.Language;
using BelneVel.KRCModel.Io.Simple;
using BelneVel.KRCModel.Utilities;

namespace BelneVel.HmiToolbarCtrl
{
	public class HmiToolbarKcpKeys : HmiToolbarBase
	{
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set only in Initialize, so it is null until then, and Dispose unsubscribes only when it
        /// is set.
        /// </summary>
        protected IRobot robot;

        protected ToolBarButton toolBarButtonStop;
        protected ToolBarButton toolBarSeperator1;
        protected ToolBarButton toolBarButtonStartPlus;
        protected ToolBarButton toolBarButtonStartMinus;
        protected ToolBarButton toolBarSeperator2;
        protected ToolBarButton toolBarButtonSafety;
        protected ToolBarButton toolBarSeperator3;
        protected ToolBarButton toolBarButtonOprMode;

        protected ContextMenu contextMenuOperationMode;
        protected MenuItem menuItemT1;
        protected MenuItem menuItemT2;
        protected MenuItem menuItemAUT;
        protected MenuItem menuItemEXT;
        protected ImageList imageListForToolBar;


        public bool SafetyButtonPushed
        {
            get
            {
                return toolBarButtonSafety.Pushed;
            }
        }

		public HmiToolbarKcpKeys()
		{
			InitializeComponent();
            // Seeding the Tag with T1 matches the initial T1 image, so the first mode click moves
            // to T2 and the unboxing cast in OnOprModeButtonClick never meets a null Tag.
            toolBarButtonOprMode.Tag = OperationModes.OpT1;
		}

        #region Initialize
        public override void Initialize(KRCModel.KRCModelImpl krcModelImpl)
        {
            // The base runs first so krcModel exists and the tooltips are set before the robot
            // events are hooked.
            base.Initialize(krcModelImpl);

            this.robot = KRCModel.Robot.RobotImpl.Instance;
            //Register for the events
            this.robot.ModeOperationChanged +=
                new ModeOperationChangedEventHandler(OnModeOpChangedEvent);

            // Only the interpreter at index 1 is watched; state changes of the others do not
            // affect the start toggles.
            this.robot.Interpreters[1].ProgramStateChanged +=
                new Interpreter.ProgramStateChangedEventHandler(OnProgramState1Changed);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.robot != null)
                {
                    this.robot.ModeOperationChanged -=
                        new ModeOperationChangedEventHandler(this.OnModeOpChangedEvent);

                    // Removal with fresh delegates works because delegate equality compares target
                    // and method.
                    this.robot.Interpreters[1].ProgramStateChanged -=
                        new Interpreter.ProgramStateChangedEventHandler(this.OnProgramState1Changed);
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources 
                = new System.Resources.ResourceManager(typeof(HmiToolbarKcpKeys));
            this.toolBarButtonStop = new ToolBarButton();
            this.toolBarSeperator1 = new ToolBarButton();
            this.toolBarButtonStartPlus = new ToolBarButton();
            this.toolBarButtonStartMinus = new ToolBarButton();
            this.toolBarSeperator2 = new ToolBarButton();
            this.toolBarButtonSafety = new ToolBarButton();
            this.toolBarSeperator3 = new ToolBarButton();
            this.toolBarButtonOprMode = new ToolBarButton();
            this.contextMenuOperationMode = new ContextMenu();
            this.menuItemT1 = new MenuItem();
            this.menuItemT2 = new MenuItem();
            this.menuItemAUT = new MenuItem();
            this.menuItemEXT = new MenuItem();
            this.imageListForToolBar = new ImageList(this.components);
            this.SuspendLayout();

            // toolBar
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                          this.toolBarButtonStop,
                                                                          this.toolBarSeperator1,
                                                                          this.toolBarButtonStartPlus,
                                                                          this.toolBarButtonStartMinus,
                                                                          this.toolBarSeperator2,
                                                                          this.toolBarButtonSafety,
                                                                          this.toolBarSeperator3,
                                                                          this.toolBarButtonOprMode});
            this.toolBar.ImageList = this.imageListForToolBar;
            this.toolBar.Size = new System.Drawing.Size(232, 41);
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarKcp_ButtonClick);

														
			// toolBarButtonStop
			this.toolBarButtonStop.ImageIndex = (int) ToolBarImageIndex.Stop;
			this.toolBarButtonStop.ToolTipText = "Stop";
		
			// toolBarSeperator1
			this.toolBarSeperator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			
			// toolBarButtonStartPlus
			this.toolBarButtonStartPlus.ImageIndex = (int) ToolBarImageIndex.StartPlus;
			this.toolBarButtonStartPlus.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonStartPlus.ToolTipText = "Start Plus";
		
			// toolBarButtonStartMinus
			this.toolBarButtonStartMinus.ImageIndex = (int) ToolBarImageIndex.StartMinus;
			this.toolBarButtonStartMinus.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonStartMinus.ToolTipText = "Start Minus";
		
			// toolBarSeperator2
			this.toolBarSeperator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		
			// toolBarButtonSafety
			this.toolBarButtonSafety.ImageIndex = (int) ToolBarImageIndex.Safety;
			this.toolBarButtonSafety.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonSafety.ToolTipText = "Safety";
		
			// toolBarSeperator3
			this.toolBarSeperator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
		
			// toolBarButtonOprMode
			this.toolBarButtonOprMode.DropDownMenu = this.contextMenuOperationMode;
			this.toolBarButtonOprMode.ImageIndex = (int) ToolBarImageIndex.T1;
			this.toolBarButtonOprMode.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolBarButtonOprMode.ToolTipText = "Operation Mode";


			// contextMenuOperationMode
			this.contextMenuOperationMode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.menuItemT1,
                                                                                     this.menuItemT2,
                                                                                     this.menuItemAUT,
                                                                                     this.menuItemEXT});
			
																							
			// menuItemT1
			this.menuItemT1.Index = 0;
			this.menuItemT1.Text = "T1";
			this.menuItemT1.Click +=new System.EventHandler(this.menuItemT1_Click);
			
			// menuItemT2
			this.menuItemT2.Index = 1;
			this.menuItemT2.Text = "T2";
			this.menuItemT2.Click +=new System.EventHandler(this.menuItemT2_Click);
			
			// menuItemAUT
			this.menuItemAUT.Index = 2;
			this.menuItemAUT.Text = "AUT";
			this.menuItemAUT.Click +=new System.EventHandler(this.menuItemAUT_Click);
			
			// menuItemEXT
			this.menuItemEXT.Index = 3;
			this.menuItemEXT.Text = "EXT";
			this.menuItemEXT.Click += new System.EventHandler(this.menuItemEXT_Click);
		
            // imageListForToolBar
            this.imageListForToolBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListForToolBar.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListForToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForToolBar.ImageStream")));
            this.imageListForToolBar.TransparentColor = System.Drawing.Color.White;

			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.toolBar});
			
			this.Name = "HmiToolbarKcpKeys";
			this.Size = new System.Drawing.Size(232, 41);
			this.ResumeLayout(false);
		}
		#endregion
	
        #region Language Changed handler function
        protected override void OnLanguageChanged(object sender, LanguageChangedEventArgs ea)
        {
            this.toolBarButtonStop.ToolTipText =
                this.krcModel.Language.GetLanguageString(
                Constants.dbModuleName, Constants.dbKeyTipStopButton);
            
            this.toolBarButtonStartPlus.ToolTipText =
                this.krcModel.Language.GetLanguageString(
                Constants.dbModuleName, Constants.dbKeyTipStartPlusButton);
       
            this.toolBarButtonStartMinus.ToolTipText = 
                this.krcModel.Language.GetLanguageString(
                Constants.dbModuleName, Constants.dbKeyTipStartMinusButton);

            this.toolBarButtonSafety.ToolTipText =
                this.krcModel.Language.GetLanguageString(
                Constants.dbModuleName, Constants.dbKeyTipSafetyButton);
            
            this.toolBarButtonOprMode.ToolTipText =
                this.krcModel.Language.GetLanguageString(
                Constants.dbModuleName, Constants.dbKeyTipOpModeButton);
        }
        #endregion

        #region Stop, StartPlus, StartMinus button handlers
        /// <summary>
        /// Releases both start toggles first, on the toolbar and on the robot, so neither stays
        /// pushed or held after a stop.
        /// </summary>
        protected void OnStopButtonClick()
        {
            // Unpushing a start toggle is paired with passing true to its key, the same value the
            // click handlers send for a released toggle.
            if (this.toolBarButtonStartPlus.Pushed)
            {
                this.toolBarButtonStartPlus.Pushed = false;
                this.robot.Kcp.Keys.StartPlus(true);
            }
            if (this.toolBarButtonStartMinus.Pushed)
            {
                this.toolBarButtonStartMinus.Pushed = false;
                this.robot.Kcp.Keys.StartMinus(true);
            }
            try
            {
                // Sync method could throw
                this.robot.Kcp.Keys.Stop(false);
                this.robot.Kcp.Keys.Stop(true);
            }
            catch (KRCException krce)
            {
                // The start toggles were already released above, so a failed stop still leaves
                // them unpushed; the error goes to the model's message list instead of
                // propagating.
                this.krcModel.Messages.Add(krce.MessageData);
            }
        }

        protected void OnStartPlusButtonClick()
        {
            // Start plus and start minus exclude each other: the other toggle is released on
            // screen and on the keys before this one is sent.
            if (this.toolBarButtonStartMinus.Pushed)
            {
                this.toolBarButtonStartMinus.Pushed = false;
                this.robot.Kcp.Keys.StartMinus(true);
            }
            // The key gets the negation of the toggle state, for example pushed sends false and
            // released sends true.
            this.robot.Kcp.Keys.StartPlus(!(this.toolBarButtonStartPlus.Pushed));
        }

        protected void OnStartMinusButtonClick()
        {
            if (this.toolBarButtonStartPlus.Pushed)
            {
                this.toolBarButtonStartPlus.Pushed = false;
                this.robot.Kcp.Keys.StartPlus(true);
            }
            // Same rule as start plus: the negated pushed state is sent, after start plus has been
            // released.
            this.robot.Kcp.Keys.StartMinus(!(this.toolBarButtonStartMinus.Pushed));
        }
        #endregion

        #region Safety button handler
        /// <summary>
        /// This fires the safety button state changed event to the parent
        /// </summary>
        private ToolBarButtonStateChangedEventHandler SafetyButtonStateChangedHandler;

        protected void OnSafetyButtonClick()
        {
            // Fire the safety button state changed event
            if (this.SafetyButtonStateChangedHandler != null)
            {
                // Subscribers get the toggle's current pushed state as the event argument.
                SafetyButtonStateChangedHandler(
                    this, new ToolBarButtonStateChangedEventArgs(
                        this.toolBarButtonSafety.Pushed));
            }
        }
        #endregion

        private void toolBarKcp_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            try
            {
                // Separator clicks match no branch and do nothing; a KRCException from any handler
                // is reported through the model's messages.
                if (e.Button == this.toolBarButtonStop)
                {
                    this.OnStopButtonClick();
                }
                else if (e.Button == this.toolBarButtonStartPlus)
                {
                    this.OnStartPlusButtonClick();
                }
                else if (e.Button == this.toolBarButtonStartMinus)
                {
                    this.OnStartMinusButtonClick();
                }
                else if (e.Button == this.toolBarButtonSafety)
                {
                    this.OnSafetyButtonClick();
                }
                else if (e.Button == this.toolBarButtonOprMode)
                {
                    this.OnOprModeButtonClick();
                }
            }
            catch (KRCException krce)
            {
                this.krcModel.Messages.Add(krce.MessageData);
            }
        }

        #region Operation mode stuff
        /// <summary>
        /// Values follow the image list order: Stop is 0, StartPlus 1, StartMinus 2, Safety 3, then
        /// T1 to EXT are 4 to 7; None is -1.
        /// </summary>
        protected enum ToolBarImageIndex
        {
            None = -1,
            Stop,
            StartPlus,
            StartMinus,
            Safety,
            T1,
            T2,
            AUT,
            EXT
        };

        /// <summary>
        /// Called when user does a buttonclick on the operation mode button.
        /// The operation mode is set accordingly.
        /// </summary>
        protected void OnOprModeButtonClick()
        {
            // Find the operation mode
            // Set the robot operation mode to the next one
            OperationModes modeOpr = (OperationModes)(this.toolBarButtonOprMode.Tag);
            // The modes cycle T1, T2, AUT, EXT; EXT and any unknown value go back to T1. The Tag
            // changes only when the robot reports a new mode, so if setting the mode fails, the
            // next click tries the same target again.
            switch (modeOpr)
            {
                case OperationModes.OpT1:
                    this.SetOperationMode(OperationModes.OpT2);
                    break;
                case OperationModes.OpT2:
                    this.SetOperationMode(OperationModes.OpAut);
                    break;
                case OperationModes.OpAut:
                    this.SetOperationMode(OperationModes.OpExt);
                    break;
                default:
                    this.SetOperationMode(OperationModes.OpT1);
                    break;
            }
        }

        private void menuItemT1_Click(object sender, System.EventArgs e)
        {
            SetOperationMode(OperationModes.OpT1);
        }

        private void menuItemT2_Click(object sender, System.EventArgs e)
        {
            SetOperationMode(OperationModes.OpT2);
        }

        private void menuItemAUT_Click(object sender, System.EventArgs e)
        {
            SetOperationMode(OperationModes.OpAut);
        }

        private void menuItemEXT_Click(object sender, System.EventArgs e)
        {
            SetOperationMode(OperationModes.OpExt);
        }

        /// <summary>
        /// This delegate is called when another component in the program changes the 
        /// operation mode. So we need to update our buttons, menu, etc. to reflect 
        /// the new operation mode.
        /// </summary>
        public void OnModeOpChangedEvent(object sender, ModeOperationChangedEventArgs e)
        {
            // Nothing to do if control is not created
            if (!this.Created)
            {
                // The event can arrive before the control's handle exists; such events are
                // dropped, and any error while updating the UI is swallowed.
                return;
            }
            // Simply update the operation mode buttons and menu to reflect the new
            // operation mode
            try
            {
                this.UpdateModeOperationBtnAndMenu(e.NewModeOp);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called when user changes the operation mode via the button or the menu items.
        /// </summary>
        protected void SetOperationMode(OperationModes opMode)
        {
            try
            {
                // Button and menu are not touched here; they change only when OnModeOpChangedEvent
                // reports the new mode. A rejected mode is swallowed silently.
                this.robot.ModeOperation = opMode;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reflect the new operation mode in the button image and the menu.
        /// </summary>
        protected void UpdateModeOperationBtnAndMenu(OperationModes modeOpr)
        {
            // Save the button props before setting new ones
            this.SaveProps();

            // UnCheck all menu items
            this.UnCheckMenuItems();

            // Save the new operation mode as the tag
            this.toolBarButtonOprMode.Tag = modeOpr;

            // Check the proper menu item and set the button bmp
            switch (modeOpr)
            {
                // An unknown mode leaves every menu item unchecked and the image as it was, though
                // the Tag still takes the new value.
                case OperationModes.OpT1:
                    this.menuItemT1.Checked = true;
                    this.toolBarButtonOprMode.ImageIndex = (int)ToolBarImageIndex.T1;
                    break;
                case OperationModes.OpT2:
                    this.menuItemT2.Checked = true;
                    this.toolBarButtonOprMode.ImageIndex = (int)ToolBarImageIndex.T2;
                    break;
                case OperationModes.OpAut:
                    this.menuItemAUT.Checked = true;
                    this.toolBarButtonOprMode.ImageIndex = (int)ToolBarImageIndex.AUT;
                    break;
                case OperationModes.OpExt:
                    this.menuItemEXT.Checked = true;
                    this.toolBarButtonOprMode.ImageIndex = (int)ToolBarImageIndex.EXT;
                    break;
            }

            // Load the saved button props once bitmaps are set
            this.LoadProps();
            // Forces a repaint so the new image shows at once.
            this.Refresh();
        }

        /// <summary>
        /// Clears all four items so exactly one can be checked afterwards.
        /// </summary>
        protected void UnCheckMenuItems()
        {
            menuItemT1.Checked = false;
            menuItemT2.Checked = false;
            menuItemAUT.Checked = false;
            menuItemEXT.Checked = false;
        }
        #endregion

        #region Interpreter events
        protected void OnProgramState1Changed(object sender, Interpreter.ProgramStateChangedEventArgs e)
        {
            if (!this.Created)
            {
                return;
            }
            // Any state other than Running releases pushed start toggles on screen and sends true
            // to their keys, so neither stays active after the program stops.
            if (e.NewProState != Interpreter.ProStates.Running)
            {
                if (this.toolBarButtonStartPlus.Pushed)
                {
                    this.toolBarButtonStartPlus.Pushed = false;
                    this.robot.Kcp.Keys.StartPlus(true);
                }
                if (this.toolBarButtonStartMinus.Pushed)
                {
                    this.toolBarButtonStartMinus.Pushed = false;
                    this.robot.Kcp.Keys.StartMinus(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// This event is fired when safety button state changes
        /// </summary>
        public event ToolBarButtonStateChangedEventHandler SafetyButtonStateChanged
        {
            // Synchronized accessors lock on this instance while a subscriber is added or removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.SafetyButtonStateChangedHandler += value;
            }
            
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.SafetyButtonStateChangedHandler -= value;
            }
        }
    }
}
