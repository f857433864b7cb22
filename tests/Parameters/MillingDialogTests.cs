/*
 * Drives the milling dialogs of a BallMill: the parameters sheet for the component-specific and
 * overall models, the gradation-curve model through the grid's editor with a save and reopen, and
 * the Rosin-Rammler curve the gradation data form builds for a mill fed by a connected stream. The
 * helpers come from ParameterDialogTests through the static import. ApplyParameters returns null
 * when the sheet is accepted and non-null when it is rejected, and a rejected sheet leaves the
 * mill's values as they were.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using DorvoTec;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using Xunit;
using static CycadProcess.Tests.Parameters.ParameterDialogTests;

namespace CycadProcess.Tests.Parameters
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// Sharing the collection name with ParameterDialogTests makes xUnit run the two classes one
	/// after the other, so EditInDialog, which looks up open forms across the application, finds
	/// only its own dialog.
	/// </summary>
	[Collection("Parameter dialogs")]
	public class MillingDialogTests
	{
		/// <summary>
		/// Two solids and one liquid, so each test can check that only the solids get parameters.
		/// </summary>
		private static BallMill Mill(eMillingModel model)
		{
			BallMill mill = new BallMill();
			mill.Model = model;
			mill.ComponentsList = new ArrayList { Component("CuFeS2", "(s)"), Component("SiO2", "(s)"), Component("H2O", "(l)") };
			return mill;
		}

		[Fact]
		public void MillingDialogWritesABreakageFunctionForEachSolidToTheMill()
		{
			BallMill mill = Mill(eMillingModel.ComponentSpecific);
			using (MillingParametersForm form = new MillingParametersForm(mill))
			{
				SheetView sheet = Sheet(form);
				// Columns 1 and 2 are the solids; the liquid H2O (l) gets no column.
				Assert.Equal(new[] { "CuFeS2 (s)", "SiO2 (s)" }, new[] { sheet.Columns[1].Label, sheet.Columns[2].Label });
				Assert.Equal("S1", sheet.Cells[1, 0].Text);
				// Row 1 is S1 and column 2 is SiO2, so this sets the silica's S parameter.
				sheet.Cells[1, 2].Text = "0.08";
				Assert.Null(form.ApplyParameters());
			}
			BreakageAndSelectionFunction silica = ((IMill)mill).BreakageList.BreakageFunctions.Single(f => f.Component == "SiO2");
			Assert.Equal("0.08", silica.ParameterS);
			// One breakage function per solid, two in all.
			Assert.Equal(2, mill.BreakageFunctions.Count);
		}

		[Fact]
		public void MillingDialogRejectsAPebblePercentageThatIsNotANumber()
		{
			BallMill mill = Mill(eMillingModel.Overall);
			using (MillingParametersForm form = new MillingParametersForm(mill))
			{
				SheetView sheet = Sheet(form);
				Assert.Equal("Pebble %", sheet.Cells[13, 0].Text);
				sheet.Cells[1, 1].Text = "0.2";
				sheet.Cells[13, 1].Text = "a few";
				// The pebble value is not a number, so the whole sheet is rejected: the valid S1
				// of 0.2 is not written either, and ParameterS keeps its default 0.05.
				Assert.NotNull(form.ApplyParameters());
			}
			Assert.Equal("0.05", mill.BreakageOverall.ParameterS);
		}

		[Fact]
		public void GradationCurveSetInTheMillingDialogStaysOnTheMillThroughSaveAndReopen()
		{
			Document document = new Document();
			BallMill mill = new BallMill();
			mill.Model = eMillingModel.GradationCurveOverall;
			PageFunctionality.AddElementToPage(document.AddPage(), mill);
			// The object held from before the edit still reads its default 100.0 after OK, while
			// the saved mill reads 150, so the dialog's values reach the mill through a new curves
			// object.
			GradationCurves before = mill.GradationCurves;
			EditInDialog<MillingParametersForm>(new UIMineralProcessParameterEventEditor(), mill, form =>
			{
				SheetView sheet = Sheet(form);
				Assert.Equal("Overall", sheet.Cells[0, 0].Text);
				sheet.Cells[0, 4].Text = "150";
				sheet.Cells[0, 5].Text = "1.1";
				ClickOK(form);
			});
			Assert.Equal("100.0", before.GradationOverallCurve.GradationCurveParameter1);

			// A real temporary file is used and removed in finally, even when an assertion fails.
			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				BallMill reopened = Document.Open(file).Pages[0].Elements.OfType<BallMill>().Single();
				Gradation curve = reopened.GradationCurves.GradationOverallCurve;
				Assert.Equal(new[] { "150", "1.1" }, new[] { curve.GradationCurveParameter1, curve.GradationCurveParameter2 });
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void GradationDialogComputesTheRosinRammlerCurveForTheD80AndAlphaEntered()
		{
			Page page = new Document().AddPage();
			BallMill mill = new BallMill();
			PageFunctionality.AddElementToPage(page, mill);
			ConnectionPoint inlet = mill.ConnectionPoints.Cast<ConnectionPoint>().First(p => p.Name == "Inlet");
			// The stream runs from the origin to the inlet and is glued there by its second plug
			// point, so the mill has a feed.
			ProcessStream feed = new ProcessStream(new Point2D(0, 0, MeasurementUnitType.Millimeter), inlet.Location);
			PageFunctionality.AddElementToPage(page, feed);
			Assert.True(mill.Glue(feed.PlugPoints[1], inlet));
			// The feed's sizes are 0 to 19, which gives the curve its count of 20.
			for (int i = 0; i < 20; i++)
				feed.MBStream.PSDOverall.PsdXSizes.Add((double)i);
			mill.GradationCurves.GradationOverallCurve.SizeUnit = "mm";

			using (GradationDataForm form = new GradationDataForm(mill))
			{
				form.Show();
				form.parameterd50Box.Text = "100";
				form.parameterAlphaBox.Text = "0.8";
				// Choosing the curve applies the boxes and recalculates it.
				form.gradationNameComboBox.SelectedIndex = 1;
				form.gradationNameComboBox.SelectedIndex = 0;

				Distribution curve = form.NewCurves.GradationOverallCurve.GradationCurve;
				Assert.Equal(20, curve.PsdXSizes.Count);
				// The curve's sizes are its own: the last is 2048, not the feed's 19.
				Assert.Equal(2048.0, (double)curve.PsdXSizes[19], 6);
				for (int i = 0; i < 20; i++)
				{
					double size = (double)curve.PsdXSizes[i];
					// Rosin-Rammler passing fraction, 1 − exp(−1.609·(x/d80)^α); at x = 100, the
					// d80 entered, it is 1 − e^−1.609 ≈ 1 − 0.2 = 0.8, so 80 % passes.
					Assert.Equal(1 - Math.Exp(-1.609 * Math.Pow(size / 100, 0.8)), (double)curve.PsdXValues[i], 9);
				}
			}
		}
	}
}
