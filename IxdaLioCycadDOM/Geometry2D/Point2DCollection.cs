namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Collections.ObjectModel;

	#endregion

	/// <summary>
	/// An ordered list of points.
	/// </summary>
	[Serializable]
	public class Point2DCollection : Collection<Point2D>
	{
	}
}
