/*
 * Provides a user control that hosts a single WinForms toolbar, which subclasses fill with their
 * own buttons. Initialize binds the control to a model, creating one when none is passed,
 * subscribes to its language-changed event and calls the handler once at once so subclasses can
 * set their tooltips. SaveProps and LoadProps copy each button's pushed state into a lazily
 * created array and back, so subclasses keep toggle states across image changes. Dispose detaches
 * the language handler.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using BelneVel.KRCModel;
using BelneVel.KRCModel.Commands;
using BelneVel.KRCModel.Language;
using BelneVel.KRCModel.Robot;

namespace BelneVel.HmiToolbarCtrl
{
	public class HmiToolbarBase : UserControl
	{
        private System.ComponentModel.Container components = null;

        protected IKRCModel krcModel;

		protected System.Windows.Forms.ToolBar toolBar;
        private ButtonProps[] buttonPropsHolder;
        /// <summary>
        /// The array is sized from the button count on first read and never resized, so it must
        /// first be read after the subclass has added all its buttons.
        /// </summary>
        protected ButtonProps[] ButtonPropsHolder
        {
            get
            {
                if (this.buttonPropsHolder == null)
                {
                    this.buttonPropsHolder = new ButtonProps[toolBar.Buttons.Count];
                }
                return this.buttonPropsHolder;
            }
        }

        #region Initialize
        public virtual void Initialize(KRCModel.KRCModelImpl krcModelImpl)
        {
            if (krcModelImpl == null)
            {
                // With no model given, a fresh model is built and told to raise its events through
                // this control, which implements ISynchronizeInvoke.
                this.krcModel = new KRCModel.KRCModelImpl((ICommands)null);
                ((KRCModelImpl)this.krcModel).SetSynchronizeInvoke(this);
            }
            else
            {
                this.krcModel = krcModelImpl;
            }

            this.krcModel.Language.LanguageChanged +=
                new LanguageChangedEventHandler(OnLanguageChanged);
            
            // Force a refresh
            this.OnLanguageChanged(this, null);
        }

        #endregion

        public HmiToolbarBase()
		{
			InitializeComponent();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.krcModel != null)
                {
                    // A new delegate instance still removes the earlier one because delegate
                    // equality compares target and method.
                    this.krcModel.Language.LanguageChanged -=
                        new LanguageChangedEventHandler(this.OnLanguageChanged);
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
			this.toolBar = new System.Windows.Forms.ToolBar();
		
			this.SuspendLayout();
		
			this.toolBar.ButtonSize = new System.Drawing.Size(32, 32);
			this.toolBar.DropDownArrows = true;
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(312, 35);
			this.toolBar.TabIndex = 0;

			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.toolBar});
			
			this.Name = "HmiToolbarBase";
			this.Size = new System.Drawing.Size(312, 48);
			this.ResumeLayout(false);
		}
		#endregion

        #region Language Changed handler function
        protected virtual void OnLanguageChanged(object sender, LanguageChangedEventArgs ea)
        {
        }
        #endregion

        protected void SaveProps() {
            // Indexes in the holder match toolbar positions one to one, and null buttons are
            // skipped.
            for (int i = 0; i < toolBar.Buttons.Count; i++ ) {
                if (toolBar.Buttons[i] != null)
                {
                    ButtonPropsHolder[i].Pushed = toolBar.Buttons[i].Pushed;
                }
            }
        }

        protected void LoadProps() {
            for (int i = 0; i < toolBar.Buttons.Count; i++) {
                if (toolBar.Buttons[i] != null)
                {
                    toolBar.Buttons[i].Pushed = ButtonPropsHolder[i].Pushed;
                }
            }
        }

    }
}
