namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using IxdaLio.CycadDOM.Actions;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Library;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// The operations the element context menu offers on selected elements: align, resize,
	/// flip, rotate, move, order, group, combine, and finding connection points.
	/// </summary>
	public static class ElementFunctionality
	{
		#region Connection points

		/// <summary>
		/// Gets the element's connection point of the direction closest to the point (container
		/// coordinates), or null.
		/// </summary>
		public static ConnectionPoint GetClosestConnectionPoint(Element element, ConnectionPointType type, Point2D point)
		{
			return GetClosestConnectionPoint(element, type, point, null);
		}

		/// <summary>
		/// Gets the element's connection point of the direction closest to the point that takes
		/// the plug point, or null.
		/// </summary>
		public static ConnectionPoint GetClosestConnectionPoint(Element element, ConnectionPointType type, Point2D point, PlugPoint plugPoint)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			ConnectionPoint closest = null;
			double best = double.MaxValue;
			foreach (ConnectionPoint candidate in element.ConnectionPoints)
			{
				if (!Accepts(element, candidate, type, plugPoint))
					continue;
				double distance = Element.SquaredDistance(candidate.Location, point, point.X.UnitType);
				if (distance < best)
				{
					best = distance;
					closest = candidate;
				}
			}
			return closest;
		}

		/// <summary>
		/// Gets the element's first connection point of the direction at the position (Any for
		/// any), or null.
		/// </summary>
		public static ConnectionPoint GetClosestConnectionPoint(Element element, ConnectionPointType type, ElementPointPositionType positionType)
		{
			return GetClosestConnectionPoint(element, type, positionType, null);
		}

		/// <summary>
		/// Gets the element's connection point of the direction at the position (Any for any)
		/// that takes the plug point, the closest to the plug point when it is given.
		/// </summary>
		public static ConnectionPoint GetClosestConnectionPoint(Element element, ConnectionPointType type, ElementPointPositionType positionType, PlugPoint plugPoint)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			ConnectionPoint closest = null;
			double best = double.MaxValue;
			foreach (ConnectionPoint candidate in element.ConnectionPoints)
			{
				if (positionType != ElementPointPositionType.Any && candidate.PositionType != positionType)
					continue;
				if (!Accepts(element, candidate, type, plugPoint))
					continue;
				if (plugPoint == null)
					return candidate;
				Point2D plugLocation = plugPoint.Location;
				if (plugPoint.Owner != null && plugPoint.Owner.Container != element.Container)
					plugLocation = CoordinateConverter.WorldToContainer(element, CoordinateConverter.ContainerToWorld(plugPoint.Owner, plugLocation));
				double distance = Element.SquaredDistance(candidate.Location, plugLocation, plugLocation.X.UnitType);
				if (distance < best)
				{
					best = distance;
					closest = candidate;
				}
			}
			return closest;
		}

		/// <summary>
		/// Gets the pair of connection points, an outgoing one of <paramref name="startElement"/>
		/// and an incoming one of <paramref name="endElement"/>, that lie closest together.
		/// </summary>
		public static void GetClosestConnectionPoints(Element startElement, Element endElement, PlugPoint startPlugPoint, PlugPoint endPlugPoint,
			out ConnectionPoint startConnectionPoint, out ConnectionPoint endConnectionPoint)
		{
			startConnectionPoint = null;
			endConnectionPoint = null;
			if (startElement == null || endElement == null)
				return;
			double best = double.MaxValue;
			foreach (ConnectionPoint start in startElement.ConnectionPoints)
			{
				if (!Accepts(startElement, start, ConnectionPointType.Output, startPlugPoint))
					continue;
				Point2D startWorld = CoordinateConverter.ContainerToWorld(startElement, start.Location);
				foreach (ConnectionPoint end in endElement.ConnectionPoints)
				{
					if (!Accepts(endElement, end, ConnectionPointType.Input, endPlugPoint))
						continue;
					Point2D endWorld = CoordinateConverter.ContainerToWorld(endElement, end.Location);
					double distance = Element.SquaredDistance(startWorld, endWorld, startWorld.X.UnitType);
					if (distance < best)
					{
						best = distance;
						startConnectionPoint = start;
						endConnectionPoint = end;
					}
				}
			}
		}

		private static bool Accepts(Element element, ConnectionPoint point, ConnectionPointType type, PlugPoint plugPoint)
		{
			if (!point.Visible)
				return false;
			if (type != ConnectionPointType.Undefined && point.Type != ConnectionPointType.Undefined && (point.Type & type) == 0)
				return false;
			if (plugPoint != null)
				return element.CanGlue(plugPoint, point);
			return point.CanTakeConnection;
		}

		#endregion

		#region Align, resize, move

		/// <summary>
		/// Lines the elements up with the reference element (or spreads them equally).
		/// </summary>
		public static void AlignElements(Element reference, SimpleElementCollection elements, ElementAlignment alignment)
		{
			if (elements == null || elements.Count == 0)
				return;
			InOneStep(elements, "Align", "Align the selected elements", delegate { Align(reference, elements, alignment); });
		}

		private static void Align(Element reference, SimpleElementCollection elements, ElementAlignment alignment)
		{
			if (reference == null)
				reference = elements[0];
			if (alignment == ElementAlignment.HorizontalEqualized || alignment == ElementAlignment.VerticalEqualized)
			{
				Equalize(reference, elements, alignment == ElementAlignment.HorizontalEqualized);
				return;
			}
			Rectangle2D target = reference.Bounds;
			Point2D pin = reference.PinPoint == null ? target.Center : CoordinateConverter.ContainerToWorld(reference, reference.PinPoint.Location);
			foreach (Element element in elements)
			{
				if (element == reference)
					continue;
				Rectangle2D bounds = element.Bounds;
				Point2D elementPin = element.PinPoint == null ? bounds.Center : CoordinateConverter.ContainerToWorld(element, element.PinPoint.Location);
				MeasurementUnit dx = new MeasurementUnit(0.0, bounds.Left.UnitType);
				MeasurementUnit dy = new MeasurementUnit(0.0, bounds.Top.UnitType);
				switch (alignment)
				{
					case ElementAlignment.Left: dx = target.Left - bounds.Left; break;
					case ElementAlignment.Center: dx = target.Center.X - bounds.Center.X; break;
					case ElementAlignment.Right: dx = target.Right - bounds.Right; break;
					case ElementAlignment.Top: dy = target.Top - bounds.Top; break;
					case ElementAlignment.Middle: dy = target.Center.Y - bounds.Center.Y; break;
					case ElementAlignment.Bottom: dy = target.Bottom - bounds.Bottom; break;
					case ElementAlignment.HorizontalPinpoint: dx = pin.X - elementPin.X; break;
					case ElementAlignment.VerticalPinpoint: dy = pin.Y - elementPin.Y; break;
				}
				if (element.CanMove(dx, dy))
					element.Move(dx, dy);
			}
		}

		private static void Equalize(Element reference, SimpleElementCollection elements, bool horizontal)
		{
			ArrayList sorted = new ArrayList(elements);
			if (!sorted.Contains(reference))
				sorted.Add(reference);
			if (sorted.Count < 3)
				return;
			sorted.Sort(new BoundsComparer(horizontal));
			Element first = (Element)sorted[0];
			Element last = (Element)sorted[sorted.Count - 1];
			MeasurementUnitType unit = first.Bounds.Left.UnitType;
			double start = horizontal ? Convert(first.Bounds.Center.X, unit) : Convert(first.Bounds.Center.Y, unit);
			double end = horizontal ? Convert(last.Bounds.Center.X, unit) : Convert(last.Bounds.Center.Y, unit);
			double step = (end - start) / (sorted.Count - 1);
			for (int i = 1; i < sorted.Count - 1; i++)
			{
				Element element = (Element)sorted[i];
				double current = horizontal ? Convert(element.Bounds.Center.X, unit) : Convert(element.Bounds.Center.Y, unit);
				MeasurementUnit delta = new MeasurementUnit(start + step * i - current, unit);
				MeasurementUnit zero = new MeasurementUnit(0.0, unit);
				if (horizontal)
					element.Move(delta, zero);
				else
					element.Move(zero, delta);
			}
		}

		private static double Convert(MeasurementUnit value, MeasurementUnitType unit)
		{
			return MeasurementUnit.ConvertValue(value, unit);
		}

		private class BoundsComparer : IComparer
		{
			private bool horizontal;

			public BoundsComparer(bool horizontal)
			{
				this.horizontal = horizontal;
			}

			public int Compare(object x, object y)
			{
				Rectangle2D a = ((Element)x).Bounds, b = ((Element)y).Bounds;
				MeasurementUnitType unit = a.Left.UnitType;
				double va = this.horizontal ? Convert(a.Center.X, unit) : Convert(a.Center.Y, unit);
				double vb = this.horizontal ? Convert(b.Center.X, unit) : Convert(b.Center.Y, unit);
				return va.CompareTo(vb);
			}
		}

		/// <summary>
		/// Gives the elements the width, height or both of the reference element.
		/// </summary>
		public static void ResizeElements(Element reference, SimpleElementCollection elements, ElementSize size)
		{
			Custom2DElement source = reference as Custom2DElement;
			if (source == null || elements == null)
				return;
			InOneStep(elements, "Resize", "Resize the selected elements equally", delegate
			{
				foreach (Element element in elements)
				{
					Custom2DElement target = element as Custom2DElement;
					if (target == null || target == reference)
						continue;
					MeasurementUnit width = (size & ElementSize.Horizontal) != 0 ? source.Width : target.Width;
					MeasurementUnit height = (size & ElementSize.Vertical) != 0 ? source.Height : target.Height;
					target.Size = new Size2D(width, height);
				}
			});
		}

		/// <summary>
		/// Gets whether the elements may be resized in the direction.
		/// </summary>
		public static bool CanResizeElements(SimpleElementCollection elements, ElementSize size)
		{
			if (elements == null || elements.Count == 0)
				return false;
			foreach (Element element in elements)
			{
				if (!(element is Custom2DElement) || (element.Capabilities & ElementCapabilities.Resize) == 0)
					return false;
				if (element.Behavior != null && (element.Behavior.Protection & Protection.Sizable) != 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Gets whether the elements may be moved in the direction.
		/// </summary>
		public static bool CanMoveElements(SimpleElementCollection elements, ElementMove move)
		{
			if (elements == null || elements.Count == 0)
				return false;
			foreach (Element element in elements)
			{
				if ((move & ElementMove.Horizontal) != 0 && !element.CanMoveX())
					return false;
				if ((move & ElementMove.Vertical) != 0 && !element.CanMoveY())
					return false;
				if (element.Behavior != null && (element.Behavior.Protection & Protection.Movable) != 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Moves the elements by the offset (world coordinates). Connectors glued to them follow;
		/// connectors moved along are rerouted once at the end. With <paramref name="enforced"/>
		/// the elements move even where they would refuse.
		/// </summary>
		public static void MoveElements(SimpleElementCollection elements, Size2D offset, bool enforced)
		{
			if (elements == null || elements.Count == 0)
				return;
			foreach (Element element in elements)
				element.IsPartOfBulkMove = true;
			try
			{
				foreach (Element element in elements)
				{
					Size2D local = CoordinateConverter.WorldToContainer(element, offset);
					if (enforced || element.CanMove(local.Width, local.Height))
						element.Move(local.Width, local.Height);
				}
			}
			finally
			{
				foreach (Element element in elements)
					element.IsPartOfBulkMove = false;
			}
			foreach (Element element in elements)
			{
				ElementRoutingLine line = element as ElementRoutingLine;
				if (line != null && line.NeedToReroute)
					line.Reroute(false);
			}
		}

		#endregion

		#region Flip and rotate

		/// <summary>
		/// Flips the elements about their pin points.
		/// </summary>
		public static void FlipElements(SimpleElementCollection elements, ElementFlip flip)
		{
			if (elements == null)
				return;
			InOneStep(elements, "Flip", "Flip the selected elements", delegate
			{
				foreach (Element element in elements)
				{
					ElementRoutingLine line = element as ElementRoutingLine;
					if (line != null)
					{
						Rectangle2D bounds = line.BoundingRectangle;
						line.TransformPoints(new TransformScale((flip & ElementFlip.Horizontal) != 0 ? -1f : 1f,
							(flip & ElementFlip.Vertical) != 0 ? -1f : 1f, bounds.Center));
						continue;
					}
					ElementContainer container = element as ElementContainer;
					if (container != null)
					{
						container.Flip(flip);
						continue;
					}
					Custom2DElement shape = element as Custom2DElement;
					if (shape == null)
						continue;
					if ((flip & ElementFlip.Horizontal) != 0)
						shape.FlipHorizontal = !shape.FlipHorizontal;
					if ((flip & ElementFlip.Vertical) != 0)
						shape.FlipVertical = !shape.FlipVertical;
				}
			});
		}

		/// <summary>
		/// Makes the changes one undo step (they change several elements, or each element of a group).
		/// </summary>
		private static void InOneStep(SimpleElementCollection elements, string name, string description, Action change)
		{
			Guid instanceId = elements.Count == 0 ? Guid.Empty : elements[0].DiagramHostInstanceId;
			ActionUtility.RaiseStartAtomicActionEvent(instanceId, name, description);
			bool success = false;
			try
			{
				change();
				success = true;
			}
			finally
			{
				ActionUtility.RaiseEndAtomicActionEvent(instanceId, !success);
			}
		}

		/// <summary>
		/// Gets whether the elements may be flipped.
		/// </summary>
		public static bool CanFlipElements(SimpleElementCollection elements, ElementFlip flip)
		{
			if (elements == null || elements.Count == 0)
				return false;
			foreach (Element element in elements)
			{
				if (!(element is Custom2DElement) || (element.Capabilities & ElementCapabilities.Flip) == 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Rotates the elements by the angle about their pin points.
		/// </summary>
		public static void RotateElements(SimpleElementCollection elements, Angle angle)
		{
			if (elements == null)
				return;
			InOneStep(elements, "Rotate", "Rotate the selected elements", delegate
			{
				foreach (Element element in elements)
				{
					Custom2DElement shape = element as Custom2DElement;
					if (shape != null)
						shape.Rotate(angle);
				}
			});
		}

		/// <summary>
		/// Gets whether the elements may be rotated.
		/// </summary>
		public static bool CanRotateElements(SimpleElementCollection elements)
		{
			if (elements == null || elements.Count == 0)
				return false;
			foreach (Element element in elements)
			{
				if (!(element is Custom2DElement))
					return false;
				if ((element.Capabilities & ElementCapabilities.Rotate) == 0 && !(element is ElementRoutingLine))
					return false;
				if (element.Behavior != null && (element.Behavior.Protection & Protection.RotationProtection) != 0)
					return false;
			}
			return true;
		}

		#endregion

		#region Order

		/// <summary>Moves each element one step up in its container's z-order.</summary>
		public static void BringElementsForward(SimpleElementCollection elements)
		{
			Reorder(elements, 1, false);
		}

		/// <summary>Moves the elements to the top of their containers' z-order.</summary>
		public static void BringElementsToFront(SimpleElementCollection elements)
		{
			Reorder(elements, 1, true);
		}

		/// <summary>Moves each element one step down in its container's z-order.</summary>
		public static void SendElementsBackward(SimpleElementCollection elements)
		{
			Reorder(elements, -1, false);
		}

		/// <summary>Moves the elements to the bottom of their containers' z-order.</summary>
		public static void SendElementsToBack(SimpleElementCollection elements)
		{
			Reorder(elements, -1, true);
		}

		private static void Reorder(SimpleElementCollection elements, int direction, bool toEnd)
		{
			if (elements == null || elements.Count == 0)
				return;
			ArrayList ordered = new ArrayList(elements);
			ordered.Sort(new ZOrderComparer());
			if (direction > 0)
				ordered.Reverse();
			foreach (Element element in ordered)
			{
				IElementContainer container = element.Container;
				SimpleElementCollection list = container == null ? null : container.Elements;
				if (list == null)
					continue;
				int index = list.IndexOf(element);
				int target = toEnd ? (direction > 0 ? list.Count - 1 : 0) : index + direction;
				if (target < 0 || target >= list.Count || target == index)
					continue;
				if (!toEnd && elements.Contains(list[target]))
					continue;
				list.Move(element, target);
			}
		}

		private class ZOrderComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				Element a = (Element)x, b = (Element)y;
				return a.GetZOrder(a.Container).CompareTo(b.GetZOrder(b.Container));
			}
		}

		#endregion

		#region Groups and shapes

		/// <summary>
		/// Gets whether the elements may be grouped (two or more in one container).
		/// </summary>
		public static bool CanGroupElements(SimpleElementCollection elements)
		{
			return elements != null && elements.Count > 1 && SameContainer(elements) != null;
		}

		/// <summary>
		/// Puts the elements into a new group in their container, at the z-order of the topmost.
		/// Returns the group.
		/// </summary>
		public static Group GroupElements(SimpleElementCollection elements)
		{
			if (!CanGroupElements(elements))
				return null;
			Group group = null;
			InOneStep(elements, "Group", "Group the selected elements", delegate { group = Enclose(elements); });
			return group;
		}

		private static Group Enclose(SimpleElementCollection elements)
		{
			IElementContainer container = SameContainer(elements);
			ArrayList ordered = new ArrayList(elements);
			ordered.Sort(new ZOrderComparer());
			int zOrder = ((Element)ordered[ordered.Count - 1]).GetZOrder(container) + 1;
			Group group = new Group();
			// The group lies above the topmost element before the elements go into it, so that
			// the moves are recorded for undo.
			InsertInto(container, group, zOrder);
			group.BeginUpdate(false, true, false);
			try
			{
				foreach (Element element in ordered)
				{
					element.Selected = false;
					container.RemoveElement(element);
					group.AddElement(element);
				}
			}
			finally
			{
				group.EndUpdate(false, true, false);
			}
			return group;
		}

		/// <summary>
		/// Gets whether the group may be ungrouped.
		/// </summary>
		public static bool CanUngroupElement(Group group)
		{
			return group != null && group.Container != null && group.Elements.Count > 0;
		}

		/// <summary>
		/// Puts the group's elements back into its container at its z-order and removes it.
		/// </summary>
		public static void UngroupElement(Group group)
		{
			if (!CanUngroupElement(group))
				return;
			InOneStep(new SimpleElementCollection(group), "Ungroup", "Ungroup the group", delegate { ReplaceByElements(group); });
		}

		/// <summary>
		/// Puts the elements of a group or shape into its container at its z-order and removes it.
		/// </summary>
		private static void ReplaceByElements(ElementContainer whole)
		{
			IElementContainer container = whole.Container;
			int zOrder = whole.GetZOrder(container);
			ArrayList parts = new ArrayList(whole.Elements);
			whole.Selected = false;
			// The elements leave it while it lies in the container, so that the moves are recorded
			// for undo.
			foreach (Element part in parts)
			{
				whole.RemoveElement(part);
				InsertInto(container, part, ++zOrder);
			}
			container.RemoveElement(whole);
		}

		/// <summary>
		/// Gets whether the element lies in a group it may leave.
		/// </summary>
		public static bool CanRemoveElementFromGroup(Element element)
		{
			return element != null && element.Container is ElementContainer && ((ElementContainer)element.Container).Container != null;
		}

		/// <summary>
		/// Takes the element out of its group into the group's container, above the group.
		/// </summary>
		public static void RemoveElementFromGroup(Element element)
		{
			if (!CanRemoveElementFromGroup(element))
				return;
			InOneStep(new SimpleElementCollection(element), "Remove from group", "Remove the element from its group", delegate
			{
				ElementContainer group = (ElementContainer)element.Container;
				IElementContainer outer = group.Container;
				int zOrder = group.GetZOrder(outer) + 1;
				element.Selected = false;
				group.RemoveElement(element);
				InsertInto(outer, element, zOrder);
				if (group.Elements.Count == 0)
					outer.RemoveElement(group);
			});
		}

		/// <summary>
		/// Gets whether the elements may be combined into one shape.
		/// </summary>
		public static bool CanCombineElements(SimpleElementCollection elements)
		{
			return elements != null && elements.Count > 1 && SameContainer(elements) != null;
		}

		/// <summary>
		/// Replaces the elements by one shape combined from them. Returns the shape.
		/// </summary>
		public static Shape CombineElements(SimpleElementCollection elements)
		{
			if (!CanCombineElements(elements))
				return null;
			Shape shape = null;
			InOneStep(elements, "Combine", "Combine the selected elements", delegate { shape = Combine(elements); });
			return shape;
		}

		private static Shape Combine(SimpleElementCollection elements)
		{
			IElementContainer container = SameContainer(elements);
			ArrayList ordered = new ArrayList(elements);
			ordered.Sort(new ZOrderComparer());
			int zOrder = ((Element)ordered[0]).GetZOrder(container);
			Shape shape = new Shape();
			shape.Style = (Style)((Element)ordered[0]).Style.Clone();
			shape.Combine(new SimpleElementCollection(ordered), true, true);
			foreach (Element element in ordered)
			{
				element.Selected = false;
				container.RemoveElement(element);
			}
			InsertInto(container, shape, zOrder);
			return shape;
		}

		/// <summary>
		/// Gets whether the shape may be split into its parts.
		/// </summary>
		public static bool CanDecomposeElement(Shape shape)
		{
			return shape != null && shape.Container != null && shape.Elements.Count > 0;
		}

		/// <summary>
		/// Replaces the shape by its parts.
		/// </summary>
		public static void DecomposeElement(Shape shape)
		{
			if (!CanDecomposeElement(shape))
				return;
			InOneStep(new SimpleElementCollection(shape), "Decompose", "Decompose the shape", delegate { ReplaceByElements(shape); });
		}

		private static IElementContainer SameContainer(SimpleElementCollection elements)
		{
			IElementContainer container = null;
			foreach (Element element in elements)
			{
				if (element.Container == null || element is ElementPoint)
					return null;
				if (container == null)
					container = element.Container;
				else if (container != element.Container)
					return null;
			}
			return container;
		}

		private static void InsertInto(IElementContainer container, Element element, int zOrder)
		{
			IList list = container.Elements as IList;
			if (list != null && zOrder >= 0 && zOrder <= list.Count)
				list.Insert(zOrder, element);
			else
				container.AddElement(element);
		}

		#endregion

		#region Drawing and converting

		/// <summary>
		/// Draws the elements on the engine, in the order given.
		/// </summary>
		public static void DrawElements(IRenderEngine engine, SimpleElementCollection elements)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (elements == null)
				return;
			foreach (Element element in elements)
				element.Render(engine);
		}

		/// <summary>
		/// Replaces each element by an element of the descriptor's type that takes over its
		/// place, size, rotation, style, text and name; with <paramref name="keepConnections"/>
		/// the connectors glued to the old element are glued to the new one's points of the same
		/// names.
		/// </summary>
		public static void ConvertToTemplateInstanceType(SimpleElementCollection elements, TemplateInstanceTypeDescriptor descriptor, bool keepConnections)
		{
			if (elements == null || descriptor == null)
				return;
			Type type = descriptor.ResolveType();
			if (type == null || !typeof(Element).IsAssignableFrom(type))
				throw new ArgumentException("The template instance type is not an element type.", "descriptor");
			foreach (Element element in new ArrayList(elements))
			{
				IElementContainer container = element.Container;
				if (container == null || !element.CanBeConverted() && element.GetType() == type)
					continue;
				Element converted = BaseObject.CreateInstance(type) as Element;
				Custom2DElement source = element as Custom2DElement;
				Custom2DElement target = converted as Custom2DElement;
				if (source != null && target != null)
				{
					target.BoundingRectangle = source.BoundingRectangle;
					target.Angle = source.Angle;
				}
				converted.Style = (Style)element.Style.Clone();
				converted.Text = element.Text;
				converted.Name = element.Name;

				ArrayList glued = new ArrayList();
				if (keepConnections)
				{
					foreach (ConnectionPoint point in element.ConnectionPoints)
					{
						for (int i = 0; i < point.ConnectionsCount; i++)
							glued.Add(new object[] { point.Connections[i], point.Name });
					}
				}
				int zOrder = element.GetZOrder(container);
				element.Selected = false;
				container.RemoveElement(element);
				InsertInto(container, converted, zOrder);
				foreach (object[] pair in glued)
				{
					PlugPoint plug = (PlugPoint)pair[0];
					ConnectionPoint point = converted.ConnectionPoints[(string)pair[1]];
					plug.ConnectedTo = point != null && converted.CanGlue(plug, point) ? point : null;
				}
			}
		}

		#endregion
	}
}
