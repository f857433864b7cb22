namespace IxdaLio.CycadDOM.Actions
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// The page commands of the canvas: adding elements, scrolling and zooming the view,
	/// selecting, copying, cutting and deleting elements, layers and the page setup. Commands
	/// that change the document are undoable steps of their own.
	/// </summary>
	public static class PageFunctionality
	{
		#region Elements

		/// <summary>
		/// Puts the element on top of the page.
		/// </summary>
		public static void AddElementToPage(Page page, Element element)
		{
			AddElementToPage(page, element, 0);
		}

		/// <summary>
		/// Puts the element on the page, <paramref name="positionFromTop"/> places below the top
		/// of the z-order (0: on top).
		/// </summary>
		public static void AddElementToPage(Page page, Element element, int positionFromTop)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			if (element == null)
				throw new ArgumentNullException("element");
			if (element.Container != null && element.Container != page)
				element.Container.RemoveElement(element);
			if (page.Elements.Contains(element))
				return;
			int index = page.Elements.Count - Math.Max(0, positionFromTop);
			if (index < 0)
				index = 0;
			page.Elements.Insert(index, element);
		}

		/// <summary>
		/// Returns the elements ordered bottom-most first, as they lie on the page (elements
		/// inside groups follow the place of their top-level group).
		/// </summary>
		public static SimpleElementCollection SortElementsByZOrder(Page page, SimpleElementCollection elements)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			List<Element> list = new List<Element>();
			foreach (Element element in elements)
				list.Add(element);
			Dictionary<Element, int> original = new Dictionary<Element, int>();
			for (int i = 0; i < list.Count; i++)
				original[list[i]] = i;
			list.Sort(delegate(Element a, Element b)
			{
				int za = TopLevelZOrder(page, a);
				int zb = TopLevelZOrder(page, b);
				if (za != zb)
					return za.CompareTo(zb);
				int ia = a.Container == null ? -1 : a.GetZOrder(a.Container);
				int ib = b.Container == null ? -1 : b.GetZOrder(b.Container);
				if (ia != ib)
					return ia.CompareTo(ib);
				return original[a].CompareTo(original[b]);
			});
			SimpleElementCollection result = new SimpleElementCollection();
			foreach (Element element in list)
				result.Add(element);
			return result;
		}

		private static int TopLevelZOrder(Page page, Element element)
		{
			Element top = element;
			while (top.Container is Element)
				top = (Element)top.Container;
			return page.Elements.IndexOf(top);
		}

		/// <summary>
		/// Makes the elements the selection of their page.
		/// </summary>
		public static void SelectElements(SimpleElementCollection elements)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");
			Page page = FirstPage(elements);
			if (page == null)
				return;
			page.SelectedElements.DelayCollectionChangedEvent(true, true);
			try
			{
				foreach (Element element in page.SelectedElements)
				{
					if (!elements.Contains(element))
						element.Selected = false;
				}
				foreach (Element element in elements)
					element.Selected = true;
			}
			finally
			{
				page.SelectedElements.DelayCollectionChangedEvent(false, true);
			}
		}

		/// <summary>
		/// Copies the elements to the clipboard of the diagram.
		/// </summary>
		public static void CopyElements(SimpleElementCollection elements)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");
			if (elements.Count == 0)
				return;
			ElementClipping clipping = new ElementClipping();
			clipping.CopyElements(SortForClipboard(elements));
			ClipboardPageFunctionality.SetClipping(clipping, typeof(Page));
		}

		/// <summary>
		/// Copies the elements to the clipboard of the diagram and deletes them, as one undoable step.
		/// </summary>
		public static void CutElements(SimpleElementCollection elements)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");
			if (elements.Count == 0)
				return;
			CopyElements(elements);
			RemoveElements(elements, "Cut", "Cut the selected elements to the clipboard");
		}

		/// <summary>
		/// Deletes the elements from their containers, as one undoable step.
		/// </summary>
		public static void DeleteElements(SimpleElementCollection elements)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");
			if (elements.Count == 0)
				return;
			RemoveElements(elements, "Delete", "Delete the selected elements");
		}

		private static void RemoveElements(SimpleElementCollection elements, string name, string description)
		{
			Guid instanceId = elements[0].DiagramHostInstanceId;
			Page page = FirstPage(elements);
			SimpleElementCollection toRemove = (SimpleElementCollection)elements.Clone();
			ActionUtility.RaiseStartAtomicActionEvent(instanceId, name, description);
			bool success = false;
			if (page != null)
				page.BeginUpdate(true, false, true);
			try
			{
				foreach (Element element in toRemove)
				{
					// An element inside a removed group goes with the group.
					bool insideRemoved = false;
					for (IElementContainer c = element.Container; c is Element; c = ((Element)c).Container)
					{
						if (toRemove.Contains((Element)c))
						{
							insideRemoved = true;
							break;
						}
					}
					if (insideRemoved || element.Container == null)
						continue;
					element.Selected = false;
					element.Container.RemoveElement(element);
				}
				success = true;
			}
			finally
			{
				if (page != null)
					page.EndUpdate(true, false, true);
				ActionUtility.RaiseEndAtomicActionEvent(instanceId, !success);
			}
		}

		private static SimpleElementCollection SortForClipboard(SimpleElementCollection elements)
		{
			Page page = FirstPage(elements);
			return page == null ? elements : SortElementsByZOrder(page, elements);
		}

		private static Page FirstPage(SimpleElementCollection elements)
		{
			foreach (Element element in elements)
			{
				if (element.Page != null)
					return element.Page;
			}
			return null;
		}

		#endregion

		#region Layers

		/// <summary>
		/// Adds a new layer ("Layer n") to the page; with <paramref name="addSelectedElements"/>
		/// the selected elements are put on it.
		/// </summary>
		public static void AddLayer(Page page, bool addSelectedElements)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			Guid instanceId = page.Document == null ? Guid.Empty : page.Document.DiagramHostInstanceId;
			ActionUtility.RaiseStartAtomicActionEvent(instanceId, "Add Layer", "Add a layer to the page");
			bool success = false;
			try
			{
				int number = page.Layers.Count + 1;
				while (page.Layers["Layer " + number] != null)
					number++;
				Layer layer = new Layer("Layer " + number);
				page.Layers.Add(layer);
				if (addSelectedElements)
				{
					foreach (Element element in page.SelectedElements)
						element.Layers.Add(layer);
				}
				success = true;
			}
			finally
			{
				ActionUtility.RaiseEndAtomicActionEvent(instanceId, !success);
			}
		}

		#endregion

		#region View

		/// <summary>
		/// Moves the visible area of the page by the offset (page units).
		/// </summary>
		public static void ScrollByOffset(Page page, Point2D offset)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			Rectangle2D view = page.PageView.ViewRectangle;
			view.Offset(offset);
			page.PageView.SetViewRectangle(view, true);
		}

		/// <summary>
		/// Moves the visible area to the original location plus the offset (page units).
		/// </summary>
		public static void ScrollFromOriginalByOffset(Page page, Point2D originalLocation, Point2D offset)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			Rectangle2D view = page.PageView.ViewRectangle;
			Point2D location = originalLocation;
			location.Offset(offset);
			page.PageView.SetViewRectangle(new Rectangle2D(location, view.Size), true);
		}

		/// <summary>
		/// Moves the visible area so that the page point lies at the given place of the view
		/// (TopLeft, MiddleCenter, BottomRight, ...).
		/// </summary>
		public static void ScrollToPoint(Page page, Point2D point, ContentAlignment alignment)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			Rectangle2D view = page.PageView.ViewRectangle;
			MeasurementUnit x = point.X;
			MeasurementUnit y = point.Y;
			switch (alignment)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					x = x - view.Width / 2d;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					x = x - view.Width;
					break;
			}
			switch (alignment)
			{
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					y = y - view.Height / 2d;
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					y = y - view.Height;
					break;
			}
			page.PageView.SetViewRectangle(new Rectangle2D(new Point2D(x, y), view.Size), true);
		}

		/// <summary>
		/// Scrolls the page so the elements are in view, placing them by the alignment when
		/// they are not. Returns whether they fit into the view; with
		/// <paramref name="zoomIfNeeded"/> the view zooms out to make them fit.
		/// </summary>
		public static bool EnsureVisible(SimpleElementCollection elements, ContentAlignment alignment, bool zoomIfNeeded)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");
			Page page = FirstPage(elements);
			if (page == null)
				return false;
			Rectangle2D bounds = page.WorldToPage(GetBounds(elements));
			Rectangle2D view = page.PageView.ViewRectangle;
			if (view.Contains(bounds))
				return true;
			bool fits = bounds.Width <= view.Width && bounds.Height <= view.Height;
			if (!fits && zoomIfNeeded)
			{
				ZoomToBounds(page, bounds);
				return true;
			}
			Point2D anchor;
			switch (alignment)
			{
				case ContentAlignment.TopLeft:
					anchor = bounds.Location;
					break;
				case ContentAlignment.BottomRight:
					anchor = new Point2D(bounds.Right, bounds.Bottom);
					break;
				default:
					anchor = bounds.Center;
					break;
			}
			ScrollToPoint(page, anchor, alignment);
			return fits;
		}

		/// <summary>
		/// Zooms and scrolls so the elements fill the view.
		/// </summary>
		public static void ZoomToElements(SimpleElementCollection elements)
		{
			ZoomToElements(elements, Margins2DExtended.Empty);
		}

		/// <summary>
		/// Zooms and scrolls so the elements with the margins around them fill the view.
		/// </summary>
		public static void ZoomToElements(SimpleElementCollection elements, Margins2DExtended margins)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");
			Page page = FirstPage(elements);
			if (page == null)
				return;
			Rectangle2D bounds = page.WorldToPage(GetBounds(elements));
			if (!margins.IsEmpty)
			{
				Margins2D absolute = margins.GetAbsoluteMargins(bounds);
				bounds = Rectangle2D.FromLTRB(bounds.Left - absolute.Left, bounds.Top - absolute.Top, bounds.Right + absolute.Right, bounds.Bottom + absolute.Bottom);
			}
			ZoomToBounds(page, bounds);
		}

		/// <summary>
		/// Zooms and scrolls so the page area fills the view.
		/// </summary>
		public static void ZoomToBounds(Page page, Rectangle2D bounds)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			Size2D renderSize = page.PageView.RenderSize;
			if (bounds.Width.IsEmpty && bounds.Height.IsEmpty)
				return;
			double widthFactor = bounds.Width.IsEmpty ? double.MaxValue : renderSize.Width / bounds.Width;
			double heightFactor = bounds.Height.IsEmpty ? double.MaxValue : renderSize.Height / bounds.Height;
			double zoom = Math.Min(widthFactor, heightFactor) * 100d;
			if (double.IsInfinity(zoom) || double.IsNaN(zoom) || zoom <= 0d)
				return;
			page.PageView.SetZoomLevel(new ZoomLevel(zoom), bounds.Center, true);
		}

		private static Rectangle2D GetBounds(SimpleElementCollection elements)
		{
			Rectangle2D bounds = Rectangle2D.Empty;
			bool first = true;
			foreach (Element element in elements)
			{
				Rectangle2D b = element.Bounds;
				bounds = first ? b : Rectangle2D.Union(bounds, b);
				first = false;
			}
			return bounds;
		}

		#endregion

		#region Page setup

		/// <summary>
		/// Shows the page setup dialog on the page's settings; the changes are one undoable step.
		/// </summary>
		public static void ShowPageSetup(Page page)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			using (PageSetupForm dialog = new PageSetupForm(page))
			{
				if (dialog.ShowDialog() != DialogResult.OK)
					return;
				Guid instanceId = page.Document == null ? Guid.Empty : page.Document.DiagramHostInstanceId;
				ActionUtility.RaiseStartAtomicActionEvent(instanceId, "Page Setup", "Change the page settings");
				bool success = false;
				try
				{
					dialog.ApplyTo(page);
					success = true;
				}
				finally
				{
					ActionUtility.RaiseEndAtomicActionEvent(instanceId, !success);
				}
			}
		}

		#endregion
	}
}
