namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Drawing;

	#endregion

	/// <summary>
	/// A paragraph of text wrapped in its bounding rectangle, drawn with the text properties of
	/// the graphics. Format.LineAlignment places the text block vertically in the rectangle.
	/// </summary>
	public class ParagraphText : TextBlock
	{
		/// <summary>
		/// Creates a paragraph laid out in the rectangle.
		/// </summary>
		public ParagraphText(string text, Rectangle2D boundingRectangle)
			: base(text, boundingRectangle)
		{
		}

		/// <summary>
		/// Draws the text in the bounding rectangle.
		/// </summary>
		public override void RenderFill(IRenderGraphics graphics)
		{
			if (string.IsNullOrEmpty(this.Text))
			{
				return;
			}
			RectangleF layout = GeometryMath.Normalize(this.BoundingRectangle.ToRectangleF(graphics.UnitType));
			StringAlignment lineAlignment = this.Format.LineAlignment;
			if (lineAlignment != StringAlignment.Near)
			{
				float height = graphics.MeasureString(this.Text, layout.Width).Height;
				if ((height > 0f) && (height < layout.Height))
				{
					layout = new RectangleF(layout.X, layout.Y + AlignOffset(lineAlignment, layout.Height, height), layout.Width, height);
				}
			}
			graphics.DrawString(this.Text, layout);
		}
	}
}
