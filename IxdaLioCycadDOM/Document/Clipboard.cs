namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Windows.Forms;
	using IxdaLio.CycadDOM.Actions;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Library;

	#endregion

	/// <summary>
	/// The clipboard operations the page context menu offers.
	/// </summary>
	public enum ClipboardOperation
	{
		/// <summary>Copy the selection.</summary>
		Copy,
		/// <summary>Cut the selection.</summary>
		Cut,
		/// <summary>Delete the selection.</summary>
		Delete,
		/// <summary>Paste the clipboard.</summary>
		Paste
	}

	/// <summary>
	/// The clipboard of the diagram: the elements last copied or cut (or a template copied
	/// from the library), and the page operations on it.
	/// </summary>
	public static class ClipboardPageFunctionality
	{
		#region Private Data Members

		private static ElementClipping clipping;
		private static Type clippingSource;

		#endregion

		#region Clipboard content

		/// <summary>
		/// Puts elements on the clipboard; <paramref name="source"/> is where they come from
		/// (typeof(Page) for elements of a page, typeof(Template) for a library template).
		/// </summary>
		public static void SetClipping(ElementClipping value, Type source)
		{
			clipping = value;
			clippingSource = source;
		}

		/// <summary>
		/// Gets the elements on the clipboard (null if it is empty).
		/// </summary>
		public static ElementClipping Clipping
		{
			get { return clipping; }
		}

		/// <summary>
		/// Gets whether something can be pasted onto the page: <paramref name="itemType"/> is
		/// the kind of the clipboard items (typeof(Element)), <paramref name="parentType"/> where
		/// they come from (typeof(Page) or typeof(Template)).
		/// </summary>
		public static bool CanExecutePaste(Page page, out Type itemType, out Type parentType)
		{
			itemType = null;
			parentType = null;
			if (page == null || clipping == null)
				return false;
			itemType = typeof(Element);
			parentType = clippingSource ?? typeof(Page);
			return true;
		}

		#endregion

		#region Operations

		/// <summary>
		/// Runs a clipboard operation on the selection of the page.
		/// </summary>
		public static void Execute(Control owner, Page page, ClipboardOperation operation)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			Point2D location = Point2D.Empty;
			bool hasLocation = false;
			Execute(owner, page, location, hasLocation, operation);
		}

		/// <summary>
		/// Runs a clipboard operation on the selection of the page; a paste puts the elements
		/// with their top left corner at the page location.
		/// </summary>
		public static void Execute(Control owner, Page page, Point2D location, ClipboardOperation operation)
		{
			Execute(owner, page, location, true, operation);
		}

		private static void Execute(Control owner, Page page, Point2D location, bool hasLocation, ClipboardOperation operation)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			SimpleElementCollection selection = (SimpleElementCollection)page.SelectedElements.Clone();
			switch (operation)
			{
				case ClipboardOperation.Copy:
					PageFunctionality.CopyElements(selection);
					break;
				case ClipboardOperation.Cut:
					PageFunctionality.CutElements(selection);
					break;
				case ClipboardOperation.Delete:
					PageFunctionality.DeleteElements(selection);
					break;
				case ClipboardOperation.Paste:
					Paste(page, location, hasLocation);
					break;
			}
		}

		private static void Paste(Page page, Point2D location, bool hasLocation)
		{
			if (clipping == null)
				return;
			Guid instanceId = page.Document == null ? Guid.Empty : page.Document.DiagramHostInstanceId;
			ActionUtility.RaiseStartAtomicActionEvent(instanceId, "Paste", "Paste the clipboard onto the page");
			bool success = false;
			try
			{
				int zOrder = page.Elements.Count;
				ArrayList pasted = clipping.PasteToPage(page, ref zOrder);
				if (hasLocation && pasted != null && pasted.Count > 0)
				{
					Rectangle2D bounds = Rectangle2D.Empty;
					bool first = true;
					foreach (Element element in pasted)
					{
						bounds = first ? element.Bounds : Rectangle2D.Union(bounds, element.Bounds);
						first = false;
					}
					Point2D target = page.PageToWorld(location);
					MeasurementOffset(pasted, target.X - bounds.Left, target.Y - bounds.Top);
				}
				SimpleElementCollection selection = new SimpleElementCollection(pasted);
				PageFunctionality.SelectElements(selection);
				success = true;
			}
			finally
			{
				ActionUtility.RaiseEndAtomicActionEvent(instanceId, !success);
			}
		}

		private static void MeasurementOffset(ArrayList elements, IxdaLio.CycadDOM.Measurement.MeasurementUnit dx, IxdaLio.CycadDOM.Measurement.MeasurementUnit dy)
		{
			foreach (Element element in elements)
				element.Move(dx, dy);
		}

		#endregion
	}
}
