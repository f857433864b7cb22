namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System.Collections;
	using IxdaLio.CycadDOM.Geometry2D;

	#endregion

	/// <summary>
	/// Arranges the elements of a container.
	/// </summary>
	public interface ILayoutEngine
	{
		/// <summary>Arranges the elements.</summary>
		void LayoutElements();
	}

	/// <summary>
	/// Something elements lie in: a page or a group. Elements are listed in z-order (back first).
	/// </summary>
	public interface IElementContainer
	{
		/// <summary>Gets the elements, back first.</summary>
		SimpleElementCollection Elements { get; }

		/// <summary>Gets whether the container's elements are locked (moved only as a whole).</summary>
		bool Locked { get; }

		/// <summary>Gets the layout engine of the container, or null.</summary>
		ILayoutEngine LayoutEngine { get; }

		/// <summary>Gets the page the container is or lies on (null when it is on none).</summary>
		Page Page { get; }

		/// <summary>Maps a world point into the container's coordinates.</summary>
		Point2D WorldToContainer(Point2D point);

		/// <summary>Maps a container point into the cartesian coordinates shown to the user.</summary>
		Point2D ContainerToCartesian(Point2D point);

		/// <summary>Starts a bulk update (delaying collection events, invalidation and indexes as asked).</summary>
		void BeginUpdate(bool delayCollectionEvents, bool suppressInvalidate, bool delayIndexes);

		/// <summary>Ends a bulk update.</summary>
		void EndUpdate(bool delayCollectionEvents, bool suppressInvalidate, bool delayIndexes);

		/// <summary>Adds an element on top.</summary>
		void AddElement(Element element);

		/// <summary>Removes an element.</summary>
		void RemoveElement(Element element);

		/// <summary>Called by an element of the container that needs to be drawn again.</summary>
		void OnElementInvalidated(Element element);
	}
}
