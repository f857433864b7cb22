namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// An index of the top-level elements of a container by area: the world plane is cut into
	/// square cells and each cell lists the elements whose bounds reach into it, so a hit test
	/// only looks at the elements near the point or area. The index is rebuilt on the next query
	/// after any element changed.
	/// </summary>
	[Description("An index of the elements of a container by area.")]
	public class HitTestingGrid
	{
		#region Private Data Members

		/// <summary>Side of a cell in millimetres (world).</summary>
		private const double CellSize = 25d;

		private IElementContainer container;
		private Hashtable cells;
		private ArrayList everywhere;
		private bool valid;
		private int suspendCount;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the index of the given container's elements.
		/// </summary>
		public HitTestingGrid(IElementContainer container)
		{
			if (container == null)
				throw new ArgumentNullException("container");
			this.container = container;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Marks the index for rebuilding.
		/// </summary>
		public void Invalidate()
		{
			this.valid = false;
		}

		/// <summary>
		/// Holds back rebuilding during a bulk change (queries then test every element).
		/// </summary>
		public void Suspend()
		{
			this.suspendCount++;
		}

		/// <summary>
		/// Ends a <see cref="Suspend"/>.
		/// </summary>
		public void Resume()
		{
			if (this.suspendCount > 0)
				this.suspendCount--;
			this.valid = false;
		}

		/// <summary>
		/// Returns the elements whose bounds may come within <paramref name="range"/> of the page
		/// point, the top-most first (a hit test takes the first it hits).
		/// </summary>
		public ICollection GetElementsForHitTesting(Point2D pagePoint, IMeasurementUnit range)
		{
			Page page = this.container.Page;
			Point2D world = page == null ? pagePoint : page.PageToWorld(pagePoint);
			MeasurementUnit pageRange = range == null ? MeasurementUnit.Empty : new MeasurementUnit(range);
			MeasurementUnit worldRange = page == null ? pageRange : page.PageToWorld(pageRange);
			double r = Math.Abs(worldRange.Millimeter);
			return this.Query(world.X.Millimeter - r, world.Y.Millimeter - r, world.X.Millimeter + r, world.Y.Millimeter + r);
		}

		/// <summary>
		/// Returns the elements whose bounds may reach into the page area, the top-most first.
		/// </summary>
		public ICollection GetElementsForHitTesting(Rectangle2D pageArea)
		{
			Page page = this.container.Page;
			Rectangle2D world = page == null ? pageArea : page.PageToWorld(pageArea);
			return this.Query(world.Left.Millimeter, world.Top.Millimeter, world.Right.Millimeter, world.Bottom.Millimeter);
		}

		#endregion

		#region Helpers

		private ICollection Query(double left, double top, double right, double bottom)
		{
			ArrayList all = new ArrayList(this.container.Elements);
			all.Reverse();
			if (this.suspendCount > 0 || all.Count < 16)
				return new SimpleElementCollection(all);

			this.Build(all);
			IEnumerable keys = this.CellsOf(left, top, right, bottom);
			if (keys == null)
				return new SimpleElementCollection(all);
			Hashtable found = new Hashtable();
			foreach (Element element in this.everywhere)
				found[element] = true;
			foreach (long key in keys)
			{
				ArrayList cell = this.cells[key] as ArrayList;
				if (cell == null)
					continue;
				foreach (Element element in cell)
					found[element] = true;
			}
			SimpleElementCollection result = new SimpleElementCollection();
			foreach (Element element in all)
			{
				if (found.ContainsKey(element))
					result.Add(element);
			}
			return result;
		}

		private void Build(ArrayList elements)
		{
			if (this.valid && this.cells != null)
				return;
			this.cells = new Hashtable();
			this.everywhere = new ArrayList();
			foreach (Element element in elements)
			{
				Rectangle2D bounds = element.Bounds;
				IEnumerable keys = this.CellsOf(bounds.Left.Millimeter, bounds.Top.Millimeter, bounds.Right.Millimeter, bounds.Bottom.Millimeter);
				if (keys == null)
				{
					this.everywhere.Add(element);
					continue;
				}
				foreach (long key in keys)
				{
					ArrayList cell = this.cells[key] as ArrayList;
					if (cell == null)
					{
						cell = new ArrayList();
						this.cells[key] = cell;
					}
					cell.Add(element);
				}
			}
			this.valid = true;
		}

		/// <summary>
		/// Returns the keys of the cells an area touches, or null for an area too large to list.
		/// </summary>
		private IEnumerable CellsOf(double left, double top, double right, double bottom)
		{
			// One extra cell on each side covers outlines, handles and points drawn beyond the bounds.
			long x0 = (long)Math.Floor(Math.Min(left, right) / CellSize) - 1;
			long x1 = (long)Math.Floor(Math.Max(left, right) / CellSize) + 1;
			long y0 = (long)Math.Floor(Math.Min(top, bottom) / CellSize) - 1;
			long y1 = (long)Math.Floor(Math.Max(top, bottom) / CellSize) + 1;
			if (double.IsNaN(left) || double.IsNaN(top) || (x1 - x0 + 1) * (y1 - y0 + 1) > 4096)
				return null;
			ArrayList keys = new ArrayList();
			for (long x = x0; x <= x1; x++)
			{
				for (long y = y0; y <= y1; y++)
					keys.Add((x << 32) ^ (y & 0xffffffffL));
			}
			return keys;
		}

		#endregion
	}
}
