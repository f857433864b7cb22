namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;

	#endregion

	/// <summary>
	/// Copies of elements kept for pasting: the copies keep the connections among the copied
	/// elements, and each paste puts fresh copies into a page or group.
	/// </summary>
	public class ElementClipping
	{
		#region Fields

		private ArrayList elements = new ArrayList();

		#endregion

		#region Construction

		/// <summary>
		/// Creates an empty clipping.
		/// </summary>
		public ElementClipping()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the copied elements (in the order they were copied).
		/// </summary>
		public SimpleElementCollection Elements
		{
			get { return new SimpleElementCollection(this.elements); }
		}

		/// <summary>
		/// Gets whether the clipping holds elements.
		/// </summary>
		public bool IsEmpty
		{
			get { return this.elements.Count == 0; }
		}

		#endregion

		#region Copying and pasting

		/// <summary>
		/// Keeps a copy of the element (replacing what the clipping held).
		/// </summary>
		public void CopyElement(Element element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			this.CopyElements(new SimpleElementCollection(element));
		}

		/// <summary>
		/// Keeps copies of the elements, with the connections among them (replacing what the
		/// clipping held).
		/// </summary>
		public void CopyElements(SimpleElementCollection elements)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");
			this.elements = new ArrayList(CloneConnected(elements));
		}

		/// <summary>
		/// Puts fresh copies into the page at the z-order position, which moves on past them.
		/// Returns the copies.
		/// </summary>
		public ArrayList PasteToPage(Page page, ref int zOrder)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			return this.PasteTo(page, ref zOrder);
		}

		/// <summary>
		/// Puts fresh copies into the group at the z-order position, which moves on past them.
		/// Returns the copies.
		/// </summary>
		public ArrayList PasteToContainer(ElementContainer container, ref int zOrder)
		{
			if (container == null)
				throw new ArgumentNullException("container");
			return this.PasteTo(container, ref zOrder);
		}

		private ArrayList PasteTo(IElementContainer container, ref int zOrder)
		{
			ArrayList pasted = new ArrayList(CloneConnected(this.elements));
			IList list = container.Elements as IList;
			foreach (Element element in pasted)
			{
				if (list != null && zOrder >= 0 && zOrder <= list.Count)
				{
					list.Insert(zOrder, element);
					zOrder++;
				}
				else
				{
					container.AddElement(element);
					zOrder = list == null ? zOrder + 1 : list.Count;
				}
			}
			foreach (Element element in pasted)
				element.ResolveOwnPendingConnections();
			return pasted;
		}

		#endregion

		#region Checks

		/// <summary>
		/// Gets whether the elements may be copied.
		/// </summary>
		public static bool CanCopyElements(SimpleElementCollection elements)
		{
			if (elements == null || elements.Count == 0)
				return false;
			foreach (Element element in elements)
			{
				if (element is ElementPoint || (element.Capabilities & ElementCapabilities.Copy) == 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Gets whether the clipping holds elements that may be copied.
		/// </summary>
		public static bool CanCopyElements(ElementClipping clipping)
		{
			return clipping != null && CanCopyElements(clipping.Elements);
		}

		/// <summary>
		/// Gets whether the elements may be cut (copied and deleted).
		/// </summary>
		public static bool CanCutElements(SimpleElementCollection elements)
		{
			if (!CanCopyElements(elements) || !CanDeleteElements(elements))
				return false;
			foreach (Element element in elements)
			{
				if ((element.Capabilities & ElementCapabilities.Cut) == 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Gets whether the clipping holds elements that may be cut.
		/// </summary>
		public static bool CanCutElements(ElementClipping clipping)
		{
			return clipping != null && CanCutElements(clipping.Elements);
		}

		/// <summary>
		/// Gets whether the elements may be deleted.
		/// </summary>
		public static bool CanDeleteElements(SimpleElementCollection elements)
		{
			if (elements == null || elements.Count == 0)
				return false;
			foreach (Element element in elements)
			{
				if (element is ElementPoint || (element.Capabilities & ElementCapabilities.Delete) == 0)
					return false;
				if (element.Behavior != null && (element.Behavior.Protection & Protection.Undeletable) != 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Gets whether the clipping holds elements that may be deleted.
		/// </summary>
		public static bool CanDeleteElements(ElementClipping clipping)
		{
			return clipping != null && CanDeleteElements(clipping.Elements);
		}

		#endregion

		#region Cloning with connections

		/// <summary>
		/// Copies the elements; a plug point of a copied element glued to a connection point of
		/// another copied element is glued to the same point of that element's copy once the
		/// copies' points are there.
		/// </summary>
		internal static Element[] CloneConnected(ICollection elements)
		{
			ArrayList originals = new ArrayList(elements);
			Element[] copies = new Element[originals.Count];
			Hashtable map = new Hashtable();
			for (int i = 0; i < originals.Count; i++)
			{
				Element original = (Element)originals[i];
				copies[i] = (Element)original.Clone();
				map[original] = copies[i];
			}
			for (int i = 0; i < originals.Count; i++)
			{
				Element original = (Element)originals[i];
				for (int p = 0; p < original.PlugPoints.Count; p++)
				{
					Element target;
					int pointIndex;
					string pointName;
					if (!original.GetPlugTarget(p, out target, out pointIndex, out pointName) || !map.ContainsKey(target))
						continue;
					copies[i].AddPendingConnection(p, (Element)map[target], pointIndex, pointName);
				}
			}
			foreach (Element copy in copies)
				copy.ResolveOwnPendingConnections();
			return copies;
		}

		#endregion
	}
}
