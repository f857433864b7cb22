using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using Xunit;

namespace CycadProcess.Tests.CycadDOM.Geometry
{
	public class GeometryTests
	{
		private static MeasurementUnit In(double value)
		{
			return new MeasurementUnit(value, MeasurementUnitType.Inch);
		}

		private static Point2D P(double x, double y)
		{
			return new Point2D(x, y, MeasurementUnitType.Inch);
		}

		[Fact]
		public void RectangleEdgesCenterAndContains()
		{
			Rectangle2D rect = Rectangle2D.FromLTRB(In(1), In(2), new MeasurementUnit(76.2, MeasurementUnitType.Millimeter), In(6));

			Assert.Equal(In(2), rect.Width);
			Assert.Equal(In(4), rect.Height);
			Assert.Equal(P(2, 4), rect.Center);
			Assert.True(rect.Contains(P(3, 6)));
			Assert.False(rect.Contains(P(3.01, 4)));
			Assert.True(rect.Contains(P(3.2, 6.2), new MeasurementUnit(6.35, MeasurementUnitType.Millimeter)));
			Assert.False(rect.Contains(P(3.3, 4), new MeasurementUnit(6.35, MeasurementUnitType.Millimeter)));
			Assert.True(rect.Contains(new Rectangle2D(In(1.5), In(2.5), In(1), In(1))));
		}

		[Fact]
		public void NormalizedUnionAndIntersection()
		{
			Rectangle2D drawnBackwards = new Rectangle2D(In(3), In(3), In(-2), In(-1));
			Rectangle2D union = Rectangle2D.Empty;
			union.Union(drawnBackwards);
			union.Union(new Rectangle2D(In(4), In(0), In(1), In(1)));

			Assert.Equal(new Rectangle2D(In(1), In(2), In(2), In(1)), drawnBackwards.Bounds);
			Assert.Equal(Rectangle2D.FromLTRB(In(1), In(0), In(5), In(3)), union);
			Assert.False(new Rectangle2D(In(0), In(0), In(1), In(1)).IntersectsWith(new Rectangle2D(In(1), In(0), In(1), In(1))));
			Assert.True(new Rectangle2D(In(0), In(0), In(1), In(1)).IntersectsWith(new Rectangle2D(In(0.5), In(0.5), In(1), In(1))));
		}

		[Fact]
		public void LineLengthAngleAndHit()
		{
			Line line = new Line(P(1, 1), new Point2D(new MeasurementUnit(4, MeasurementUnitType.Inch), new MeasurementUnit(127, MeasurementUnitType.Millimeter)));

			Assert.Equal(5.0, line.Length.Value, 9);
			Assert.Equal(53.130102354, line.Angle.Degree, 6);
			Assert.True(line.Contains(P(2.5, 3)));
			Assert.False(line.Contains(P(2.5, 3.5)));
		}

		[Fact]
		public void PolysplineBoundsAndInterior()
		{
			Polyspline shape = new Polyspline();
			shape.AddToTail(new Line(P(0, 2), P(0, 0)));
			shape.AddToTail(new Line(P(0, 0), P(2, 0)));
			shape.AddToTail(new Arc(new Rectangle2D(In(0), In(-2), In(4), In(4)), 0, 90));
			shape.CloseFigure();

			Rectangle2D bounds = shape.Bounds;
			Assert.Equal(0.0, bounds.Left.Value, 3);
			Assert.Equal(0.0, bounds.Top.Value, 3);
			Assert.Equal(4.0, bounds.Right.Value, 2);
			Assert.Equal(2.0, bounds.Bottom.Value, 2);
			Assert.True(shape.Contains(P(2, 1)));
			Assert.False(shape.Contains(P(3.9, 1.9)));
		}

		[Fact]
		public void CircularArcSweepsThroughItsMiddlePoint()
		{
			Arc upper = new CircularArc(P(0, 1), P(2, 1), P(1, 0)).ToArc();
			Arc lower = new CircularArc(P(0, 1), P(2, 1), P(1, 2)).ToArc();

			Assert.Equal(180f, upper.StartAngle, 3);
			Assert.Equal(180f, upper.SweepAngle, 3);
			Assert.Equal(-180f, lower.SweepAngle, 3);
			Assert.True(new CircularArc(P(0, 0), P(2, 2), P(1, 1)).FormsLine);
		}

		[Fact]
		public void PointArithmeticAndTransforms()
		{
			Size2D vector = P(3, 5) - P(1, 1);
			Point2D moved = P(1, 1);
			moved.Offset(vector);

			Assert.Equal(new Size2D(In(2), In(4)), vector);
			Assert.Equal(P(3, 5), moved);
			using (TransformOperationQueue queue = new TransformOperationQueue(MeasurementUnitType.Inch))
			{
				queue.Enqueue(new TransformRotate(Angle.Degree90, P(1, 1)));
				queue.Enqueue(new TransformTranslate(new Size2D(In(1), In(0))));
				Point2D turned = queue.TransformPoint(P(2, 1));
				Assert.Equal(2.0, turned.X.Value, 5);
				Assert.Equal(2.0, turned.Y.Value, 5);
			}
		}
	}
}
