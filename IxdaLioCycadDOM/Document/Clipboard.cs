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
		/// <summary>Delete the page.</summary>
		Delete,
		/// <summary>Paste the clipboard onto the page.</summary>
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
		/// Runs a page operation: Delete takes the page out of its document as one undoable
		/// step; Paste puts the clipboard elements on top of the page. When the operation
		/// fails, the caller ends the atomic action it started (with cancel).
		/// </summary>
		public static void Execute(Control owner, Page page, ClipboardOperation operation)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			if (operation == ClipboardOperation.Paste)
			{
				Paste(page, Point2D.Empty, false);
				return;
			}
			Document document = page.Document;
			if (document == null)
				return;
			Guid instanceId = document.DiagramHostInstanceId;
			ActionUtility.RaiseStartAtomicActionEvent(instanceId, "Delete Page", "Delete the page " + page.Name);
			document.Pages.Remove(page);
			ActionUtility.RaiseEndAtomicActionEvent(instanceId, false);
		}

		/// <summary>
		/// Runs a page operation at a world location of the page: Paste puts the clipboard
		/// elements there (their top left corner); Delete takes the page out of its document.
		/// </summary>
		public static void Execute(Control owner, Page page, Point2D location, ClipboardOperation operation)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			if (operation == ClipboardOperation.Paste)
				Paste(page, location, true);
			else
				Execute(owner, page, operation);
		}

		private static void Paste(Page page, Point2D worldLocation, bool hasLocation)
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
					foreach (Element element in pasted)
						element.Move(worldLocation.X - bounds.Left, worldLocation.Y - bounds.Top);
				}
				PageFunctionality.SelectElements(new SimpleElementCollection(pasted));
				success = true;
			}
			finally
			{
				ActionUtility.RaiseEndAtomicActionEvent(instanceId, !success);
			}
		}

		#endregion
	}
}
