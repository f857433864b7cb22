namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// Converts coordinates between the three systems an element lives in:
	/// <list type="bullet">
	/// <item><b>container</b>: the system of the element's container, in which its Location and
	/// BoundingRectangle are given;</item>
	/// <item><b>world</b>: the page's logical system, shared by every element of the page;
	/// containers (the page, element groups) add no transform of their own, so an element's
	/// container system is the world system;</item>
	/// <item><b>page</b>: the drawn page, reached from world through the page's scale
	/// (Page.WorldToPage / Page.PageToWorld); without a page, world and page are the same.</item>
	/// </list>
	/// </summary>
	public static class CoordinateConverter
	{
		#region Container and World

		/// <summary>
		/// Converts a point from the element's container system to the world system.
		/// </summary>
		public static Point2D ContainerToWorld(Element element, Point2D point)
		{
			CheckElement(element);
			return point;
		}

		/// <summary>
		/// Converts a point from the world system to the element's container system.
		/// </summary>
		public static Point2D WorldToContainer(Element element, Point2D point)
		{
			CheckElement(element);
			return point;
		}

		/// <summary>
		/// Converts an offset from the world system to the element's container system.
		/// </summary>
		public static Size2D WorldToContainer(Element element, Size2D vector)
		{
			CheckElement(element);
			return vector;
		}

		#endregion

		#region World and Page

		/// <summary>
		/// Converts a point from the world system to the page.
		/// </summary>
		public static Point2D WorldToPage(Element element, Point2D point)
		{
			Page page = GetPage(element);
			return (page == null) ? point : page.WorldToPage(point);
		}

		/// <summary>
		/// Converts a size from the world system to the page.
		/// </summary>
		public static Size2D WorldToPage(Element element, Size2D size)
		{
			Page page = GetPage(element);
			return (page == null) ? size : page.WorldToPage(size);
		}

		/// <summary>
		/// Converts a length from the world system to the page.
		/// </summary>
		public static MeasurementUnit WorldToPage(Element element, MeasurementUnit length)
		{
			Page page = GetPage(element);
			return (page == null) ? length : page.WorldToPage(length);
		}

		/// <summary>
		/// Converts a rectangle from the world system to the page (its location and its size).
		/// </summary>
		public static Rectangle2D WorldToPage(Element element, Rectangle2D rect)
		{
			Page page = GetPage(element);
			if (page == null)
			{
				return rect;
			}
			return new Rectangle2D(WorldToPage(element, rect.Location), WorldToPage(element, rect.Size));
		}

		/// <summary>
		/// Converts a text from the world system to the page: the same text in the converted
		/// rectangle (the text itself when the page leaves the rectangle as it is).
		/// </summary>
		public static ParagraphText WorldToPage(Element element, ParagraphText text)
		{
			if (text == null)
			{
				return null;
			}

			Rectangle2D rect = text.BoundingRectangle;
			Rectangle2D pageRect = WorldToPage(element, rect);
			if (pageRect.Equals(rect))
			{
				return text;
			}

			ParagraphText pageText = (ParagraphText)text.Clone();
			pageText.BoundingRectangle = pageRect;
			return pageText;
		}

		/// <summary>
		/// Converts a geometry primitive from the world system to the page: a copy scaled by the
		/// page scale about the world origin and moved by the page offset (the primitive itself
		/// when the page leaves it as it is).
		/// </summary>
		public static IGeometryPrimitive WorldToPage(Element element, IGeometryPrimitive primitive)
		{
			ParagraphText text = primitive as ParagraphText;
			if (text != null)
			{
				return WorldToPage(element, text);
			}

			Page page = GetPage(element);
			if ((page == null) || (primitive == null))
			{
				return primitive;
			}

			MeasurementUnitType unitType = primitive.Bounds.Location.GetUnitType();
			Point2D origin = new Point2D(new MeasurementUnit(0, unitType), new MeasurementUnit(0, unitType));
			Point2D unit = new Point2D(new MeasurementUnit(1, unitType), new MeasurementUnit(1, unitType));
			Point2D pageOrigin = WorldToPage(element, origin);
			Size2D pageUnit = WorldToPage(element, new Size2D(unit));
			float scaleX = (float)MeasurementUnit.ConvertValue(pageUnit.Width, unitType);
			float scaleY = (float)MeasurementUnit.ConvertValue(pageUnit.Height, unitType);
			if ((scaleX == 1) && (scaleY == 1) && pageOrigin.Equals(origin))
			{
				return primitive;
			}

			IGeometryPrimitive pagePrimitive = (IGeometryPrimitive)primitive.Clone();
			pagePrimitive.Scale(scaleX, scaleY, origin);
			pagePrimitive.Offset(pageOrigin - origin);
			return pagePrimitive;
		}

		/// <summary>
		/// Converts a point from the page to the world system.
		/// </summary>
		public static Point2D PageToWorld(Element element, Point2D point)
		{
			Page page = GetPage(element);
			return (page == null) ? point : page.PageToWorld(point);
		}

		/// <summary>
		/// Converts an offset from the page to the world system.
		/// </summary>
		private static Size2D PageToWorld(Element element, Size2D size)
		{
			Page page = GetPage(element);
			return (page == null) ? size : page.PageToWorld(size);
		}

		#endregion

		#region Container and Page

		/// <summary>
		/// Converts a point from the element's container system to the page.
		/// </summary>
		public static Point2D ContainerToPage(Element element, Point2D point)
		{
			return WorldToPage(element, ContainerToWorld(element, point));
		}

		/// <summary>
		/// Converts an offset or size from the element's container system to the page.
		/// </summary>
		public static Size2D ContainerToPage(Element element, Size2D vector)
		{
			return WorldToPage(element, vector);
		}

		/// <summary>
		/// Converts a rectangle from the element's container system to the page, as a primitive
		/// (its Bounds is the page rectangle).
		/// </summary>
		public static IGeometryPrimitive ContainerToPage(Element element, Rectangle2D rect)
		{
			return ContainerToPage(element, (IGeometryPrimitive)rect);
		}

		/// <summary>
		/// Converts a geometry primitive from the element's container system to the page.
		/// </summary>
		public static IGeometryPrimitive ContainerToPage(Element element, IGeometryPrimitive primitive)
		{
			return WorldToPage(element, primitive);
		}

		/// <summary>
		/// Converts a point from the page to the element's container system.
		/// </summary>
		public static Point2D PageToContainer(Element element, Point2D point)
		{
			return WorldToContainer(element, PageToWorld(element, point));
		}

		/// <summary>
		/// Converts an offset or size from the page to the element's container system.
		/// </summary>
		public static Size2D PageToContainer(Element element, Size2D vector)
		{
			return WorldToContainer(element, PageToWorld(element, vector));
		}

		#endregion

		#region Helpers

		private static void CheckElement(Element element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
		}

		private static Page GetPage(Element element)
		{
			CheckElement(element);
			return element.Page;
		}

		#endregion
	}
}
