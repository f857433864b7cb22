using System;
using System.Collections.Generic;
using DorvoTec;
using Xunit;

namespace CycadProcess.Tests.DorvoTecAssembly
{
	/// <summary>
	/// The gradation dialog's curve fit: the simplex search finds the curve the user's points lie on.
	/// </summary>
	public class GradationFitTests
	{
		[Fact]
		public void FitFindsTheRosinRammlerCurveThroughThePoints()
		{
			List<DataXY> points = new List<DataXY>();
			foreach (double size in new[] { 10.0, 30.0, 60.0, 100.0, 200.0, 400.0 })
			{
				points.Add(new DataXY(size, 100.0 * (1.0 - Math.Exp(-Math.Pow(size / 120.0, 1.4)))));
			}
			GradAmoebaMinimization fit = new GradAmoebaMinimization();

			fit.Driver(new GradObjData(points, "Rosin Rammler"), new double[] { points[2].X, 1.2, 0.0 }, 2);

			Assert.Equal(120.0, fit.sln.vector[0], 2);
			Assert.Equal(1.4, fit.sln.vector[1], 3);
			Assert.Equal(3, fit.sln.vector.Length);
		}
	}
}
