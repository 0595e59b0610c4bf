using System;
using System.Collections.Specialized;
using System.Windows.Forms;

using BelneVel.KRCStatusBar;

namespace BelneVel.KRCPanelProvider
{
    /// <summary>
    /// <para>
    /// StandardLib status bar contents provider implementation. It provides the following contents:
    /// - CapsKeyState
    /// - NumKeyState
    /// - Time
    /// </para>
    /// </summary>
	public sealed class StandardPanelProvider : IPanelContentsProvider
	{

        #region contents names

        /// <summary>
        /// Matched case-insensitively against the requested contents name.
        /// </summary>
        private enum PanelContentsNames
        {
            NumKeyState,
            CapsKeyState,
            Time
        }

        #endregion
        #region public functions
        
        

        /// <summary>
        /// <para>
        /// Returns end user requested yet unknown type of panel contents.
        /// </para>
        /// </summary>
        /// <param name="contentsName">
        /// <para>
        /// The name string that defines a specific contents string in the source
        /// (i.e.: a string to be displayed in a StatusbarPanel). </para>
        /// <para>
        /// This provider provides the following names: CapsKeyState, NumKeyState, Time. </para>
        /// </param>
        /// <param name="parameter">
        /// Specifies the text to be used for capital and numeric etc.: text=&lt;"text"&gt;.
        /// Specifies the format for the time: format=&lt;"formatstring"&gt;.
        /// </param>
        /// <returns>
        /// The contents.
        /// </returns>
        public PanelContents GetPanelContents(string contentsName, NameValueCollection parameter) 
        {
            // Unknown names, a null parameter collection or other errors return null instead of
            // throwing.
            try
            {
                PanelContents pc = null;

                PanelContentsNames contentsNameValue = (PanelContentsNames) Enum.Parse(
                    typeof (PanelContentsNames), contentsName, true);

                switch (contentsNameValue)
                {
                    case PanelContentsNames.CapsKeyState:
                    {
                        // Without a text parameter the label defaults to CAPS, and NUM for the
                        // num-lock panel.
                        string text = parameter["text"];
                        if (text == null)
                        {
                            text = "CAPS";
                        }
                        pc = new ToggleKeyStatePanelContents(Keys.Capital, text);
                        break;
                    }

                    case PanelContentsNames.NumKeyState:
                    {
                        string text = parameter["text"];
                        if (text == null)
                        {
                            text = "NUM";
                        }
                        pc = new ToggleKeyStatePanelContents(Keys.NumLock, text);
                        break;
                    }

                    case PanelContentsNames.Time:
                        // A null or empty format falls back to the short time pattern in
                        // TimePanelContents.
                        pc = new TimePanelContents(parameter["format"]);
                        break;
                }

                return pc;
            }
            catch (Exception)
            {
                return null;
            }
        }


	    #endregion public functions
    }


}
