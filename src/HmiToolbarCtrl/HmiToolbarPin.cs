/*
 * Provides a one-button toolbar whose pin toggle swaps between pin and unpin images on each click
 * and reports its pushed state to subscribers of PinButtonStateChanged. The tooltip comes from the
 * language service through the base class's language-change hook. Callers can also poll the state
 * through PinButtonPushed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using BelneVel.KRCModel;
using BelneVel.KRCModel.Language;
using BelneVel.KRCModel.Io.Simple;
using BelneVel.KRCModel.Utilities;

namespace BelneVel.HmiToolbarCtrl
{
	public class HmiToolbarPin : HmiToolbarBase
	{
        private System.ComponentModel.IContainer components;

        private ImageList imageListForToolBar;

        protected ToolBarButton toolBarButtonPin;

        /// <summary>
        /// This fires the pin button state changed event to the parent
        /// </summary>
        private ToolBarButtonStateChangedEventHandler PinButtonStateChangedHandler;

        public bool PinButtonPushed
        {
            get
            {
                return toolBarButtonPin.Pushed;
            }
        }       

        /// <summary>
        /// This event is fired when pin button state changes
        /// </summary>
        public event ToolBarButtonStateChangedEventHandler PinButtonStateChanged
        {
            // Synchronized accessors lock on this instance while the backing delegate is changed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.PinButtonStateChangedHandler += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.PinButtonStateChangedHandler -= value;
            }
        }

		public HmiToolbarPin()
		{
            InitializeComponent();
		}

        #region Component Designer generated code

        protected override void Dispose( bool disposing )
        {
            // Only the image list's container is disposed here; the base class detaches the
            // language handler.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
		
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources
                = new System.Resources.ResourceManager(typeof(HmiToolbarPin));
            this.toolBarButtonPin = new ToolBarButton();
            this.imageListForToolBar = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // toolBar
            // 
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                          this.toolBarButtonPin});
            this.toolBar.ImageList = this.imageListForToolBar;
            this.toolBar.Size = new System.Drawing.Size(64, 41);
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarPin_ButtonClick);
            // 
            // toolBarButtonPin
            // 
            this.toolBarButtonPin.ImageIndex = (int)ToolBarImageIndex.Pin;
            this.toolBarButtonPin.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonPin.ToolTipText = "Pin";

            // 
            // imageListForToolBar
            // 
            this.imageListForToolBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListForToolBar.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListForToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForToolBar.ImageStream")));
            this.imageListForToolBar.TransparentColor = System.Drawing.Color.White;
            // 
            // HmiToolbarPin
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {this.toolBar});
            this.Name = "HmiToolbarPin";
            this.Size = new System.Drawing.Size(64, 48);
			this.ResumeLayout(false);
		}
		#endregion
        #region Language Changed handler function
        protected override void OnLanguageChanged(object sender, LanguageChangedEventArgs ea)
        {
            this.toolBarButtonPin.ToolTipText =
                this.krcModel.Language.GetLanguageString(
                Constants.dbModuleName, Constants.dbKeyTipPinButton);
        }
        #endregion

        #region Pin button handlers
        /// <summary>
        /// Pushed state is saved and reloaded around the image swap so changing ImageIndex does not
        /// lose the toggle, and the event reports the reloaded state.
        /// </summary>
        protected void OnPinButtonClick()
        {
            this.SaveProps();

            // For toggling image
            if (this.toolBarButtonPin.ImageIndex == (int)ToolBarImageIndex.UnPin)
            {
                this.toolBarButtonPin.ImageIndex = (int)ToolBarImageIndex.Pin;
            }
            else
            {
                this.toolBarButtonPin.ImageIndex = (int)ToolBarImageIndex.UnPin;
            }
            this.LoadProps();
            
            // Fire the Pin button state changed event
            if (this.PinButtonStateChangedHandler != null)
            {
                PinButtonStateChangedHandler(
                    this, new ToolBarButtonStateChangedEventArgs(
                    this.toolBarButtonPin.Pushed));
            }

            this.Refresh();
        }
        #endregion

        private void toolBarPin_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The toolbar holds only this button, but the identity check keeps the handler limited
            // to it.
            if (e.Button == this.toolBarButtonPin)
            {
                this.OnPinButtonClick();
            }
        }

        /// <summary>
        /// Values follow the image list order: Pin is 0, UnPin is 1, None is -1.
        /// </summary>
        protected enum ToolBarImageIndex
        {
            None = -1,
            Pin,
            UnPin
        };
	}
}
