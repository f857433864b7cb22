namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// Operations on line-like elements: joining two lines that meet into one, and closing a
	/// line into a figure.
	/// </summary>
	public static class PrimitiveElementFunctionality
	{
		/// <summary>
		/// Joins two open lines whose ends meet (the nearest ends are joined) into one polyline in
		/// the first line's container, replacing both. With <paramref name="keepFirstStyle"/> the
		/// result takes the first line's style, else the second's. Returns the result, or the
		/// first element when they cannot be joined.
		/// </summary>
		public static Element Merge(Element first, Element second, bool keepFirstStyle)
		{
			PrimitiveElement a = first as PrimitiveElement;
			PrimitiveElement b = second as PrimitiveElement;
			if (a == null || b == null || !(a.CanMerge(b) || b.CanMerge(a)))
				return first;

			Point2D[] pa = ToContainer(a);
			Point2D[] pb = ToContainer(b);
			MeasurementUnitType unit = pa[0].X.UnitType;
			// The pair of ends closest together is joined: a's end to b's start, reversing
			// either list as needed.
			double endStart = Element.SquaredDistance(pa[pa.Length - 1], pb[0], unit);
			double endEnd = Element.SquaredDistance(pa[pa.Length - 1], pb[pb.Length - 1], unit);
			double startStart = Element.SquaredDistance(pa[0], pb[0], unit);
			double startEnd = Element.SquaredDistance(pa[0], pb[pb.Length - 1], unit);
			double best = Math.Min(Math.Min(endStart, endEnd), Math.Min(startStart, startEnd));
			if (best == startStart || best == startEnd)
				Array.Reverse(pa);
			if (best == endEnd || best == startEnd)
				Array.Reverse(pb);

			List<Point2D> joined = new List<Point2D>(pa);
			for (int i = 0; i < pb.Length; i++)
			{
				if (i == 0 && Element.SquaredDistance(pb[0], pa[pa.Length - 1], unit) < 1e-12)
					continue;
				joined.Add(pb[i]);
			}

			ElementPolyspline merged = new ElementPolyspline(joined);
			merged.Style = (Style)(keepFirstStyle ? a.Style : b.Style).Clone();
			IElementContainer container = a.Container;
			if (container != null)
			{
				int zOrder = a.GetZOrder(container);
				a.Selected = false;
				b.Selected = false;
				container.RemoveElement(a);
				if (b.Container != null)
					b.Container.RemoveElement(b);
				System.Collections.IList list = container.Elements as System.Collections.IList;
				if (list != null && zOrder >= 0 && zOrder <= list.Count)
					list.Insert(zOrder, merged);
				else
					container.AddElement(merged);
			}
			return merged;
		}

		private static Point2D[] ToContainer(PrimitiveElement element)
		{
			Point2D[] points = element.Points;
			for (int i = 0; i < points.Length; i++)
				points[i] = element.GetTransformedPoint(points[i]);
			return points;
		}

		/// <summary>
		/// Closes (or opens) the figure of a line element.
		/// </summary>
		public static void ConvertToClosedFigure(PrimitiveElement element, bool closed)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			element.IsClosedFigure = closed;
		}
	}
}
