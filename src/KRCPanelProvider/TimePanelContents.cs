using System;
using BelneVel.KRCStatusBar;

namespace BelneVel.KRCPanelProvider {
    /// <summary>
    /// <para>
    /// Helper class for the standard panel provider that retrieves
    /// the <see cref="BelneVel.KRCStatusBar.PanelContents"/> object that
    /// periodically displays a time string.
    /// </para>
    /// </summary>
    internal class TimePanelContents : PanelContents {

        private string format;

        public TimePanelContents(string format) {
            // Format goes to DateTime.ToString; an invalid pattern throws on each Refresh, not
            // here.
            if (format != null && format.Length > 0) {
                this.format = format;
            } else {
                this.format = "t"; // means short time representation
            }
        }

        /// <summary>
        /// Text shows the current time in the chosen format; the tooltip holds the long date.
        /// </summary>
        public override void Refresh() {
            Text = DateTime.Now.ToString(format);
            ToolTipText = DateTime.Now.ToLongDateString();
        }
    }
}
