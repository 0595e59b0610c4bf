// Stand-in for the third-party control suite's BrushInfo (a paid licence is needed for the real
// one): here only a solid colour.
using System.Drawing;

namespace Syncfusion.Drawing
{
	/// <summary>
	/// A solid brush description.
	/// </summary>
	public class BrushInfo
	{
		private readonly Color backColor;

		public BrushInfo(Color backColor)
		{
			this.backColor = backColor;
		}

		public Color BackColor
		{
			get { return this.backColor; }
		}
	}
}
