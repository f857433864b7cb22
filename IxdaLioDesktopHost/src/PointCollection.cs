/*
 * Keeps an ordered list of System.Drawing.Point values on CollectionBase, boxing each Point into
 * the inner list. Contains, IndexOf and Remove compare by value, so separate Points with equal X
 * and Y count as the same entry.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;

namespace IxdaLio.DesktopHost
{
	/// <summary>
	/// Summary description for PointCollection.
	/// </summary>
	[Description("Point Collection class.")]
	public sealed class PointCollection : CollectionBase
	{
		[Description("The Point at a specified index")]
		public Point this[int index]
		{
			// Unboxing gives a copy, so changing X or Y on the returned Point leaves the stored
			// entry unchanged; assign through the setter instead.
			get { return (Point)List[index]; }
			set { List[index] = value; }
		}
		
		[Description("Adds a point to the collection.")]
		public int Add(Point point)
		{
			return List.Add(point);
		}

		[Description("Check for a point")]
		public bool Contains(Point point)
		{
			return List.Contains(point);
		}
		[Description("Returns the index of a point in the collection.")]
		public int IndexOf(Point point)
		{
			return List.IndexOf(point);
		}

		[Description("Inserts a point into the collection.")]
		public void Insert(int index, Point point)
		{
			List.Insert(index, point);
		}

		[Description("Removes a point from the collection.")]
		public void Remove(Point point)
		{
			List.Remove(point);
		}
	}
}
