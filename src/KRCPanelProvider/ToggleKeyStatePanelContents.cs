using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

using BelneVel.KRCStatusBar;

namespace BelneVel.KRCPanelProvider {
    /// <summary>
    /// <para>
    /// Helper class for the standard panel provider that retrieves
    /// the <see cref="BelneVel.KRCStatusBar.PanelContents"/> object that
    /// displays the toggle key contents: caps, num.
    /// </para>
    /// </summary>
    internal class ToggleKeyStatePanelContents : PanelContents {

        #region win32 helper

        [DllImport("user32.dll")]
        private static extern short
        GetKeyState(int nVirtKey);
        #endregion win32 helper

        private Keys key;

        public ToggleKeyStatePanelContents(Keys key, string text) {
            this.key = key;
            this.Text = text;
        }

        /// <summary>
        /// Label text is fixed; only its color shows whether the key is toggled on.
        /// </summary>
        public override void Refresh() {
            ForegroundColor = IsKeyToggled(key) ? 
                SystemColors.ControlText : SystemColors.GrayText;
         }

        public bool IsKeyToggled(Keys key) {
            // The low bit of GetKeyState is the toggle state, set when caps or num lock is on,
            // whatever the key's up or down state.
            return ((((int) GetKeyState((int) key)) & 0x0001) == 0x0001);
        }
    }
}
