/*
 * Helpers for driving WinForms parameter dialogs from tests, and tests of the split, separations,
 * composition, mass pull, gradation, timer, PID and ramp dialogs. A dialog is either built
 * directly, filled in and applied, where ApplyParameters returns null on acceptance and non-null
 * on rejection, or it is opened through EditInDialog, which runs a UITypeEditor as the grid's
 * "..." button does and lets a timer act in the dialog once it shows. Find walks the control tree,
 * and Sheet, Box and ClickOK are built on it. Rejected input is checked to leave the unit as it
 * was.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DorvoTec;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using Xunit;

namespace CycadProcess.Tests.Parameters
{
	using Document = IxdaLio.CycadDOM.Document;

	[Collection("Parameter dialogs")]
	public class ParameterDialogTests
	{
		/// <summary>The first control of type T in the control and its children.</summary>
		internal static T Find<T>(Control control, Func<T, bool> match = null) where T : Control
		{
			// Depth-first: a child is tested before its own children, and an earlier child's whole
			// subtree before a later child; null when nothing matches.
			foreach (Control child in control.Controls)
			{
				T found = child as T;
				if (found != null && (match == null || match(found)))
					return found;
				found = Find<T>(child, match);
				if (found != null)
					return found;
			}
			return null;
		}

		internal static SheetView Sheet(Control form)
		{
			// The first sheet of the first spread found; a form without a spread ends in
			// NullReferenceException.
			return Find<FpSpread>(form).Sheets[0];
		}

		internal static TextBox Box(Control form, string name)
		{
			return Find<TextBox>(form, b => b.Name == name);
		}

		/// <summary>The grid's "..." context: only the instance the editor edits.</summary>
		private class EditContext : ITypeDescriptorContext
		{
			/// <summary>
			/// Container, PropertyDescriptor and services are all null; OnComponentChanging returns
			/// true, so a change is always allowed.
			/// </summary>
			public EditContext(object instance) { this.Instance = instance; }
			public object Instance { get; }
			public IContainer Container { get { return null; } }
			public PropertyDescriptor PropertyDescriptor { get { return null; } }
			public void OnComponentChanged() { }
			public bool OnComponentChanging() { return true; }
			public object GetService(Type serviceType) { return null; }
		}

		/// <summary>
		/// Clicks "..." of a unit's property: runs the editor, and does what the user does in the
		/// dialog it opens (of type T) once the dialog shows; returns the value the editor hands
		/// back to the grid.
		/// </summary>
		internal static object EditInDialog<T>(UITypeEditor editor, object unit, Action<T> user) where T : Form
		{
			// A WinForms timer: its ticks come through the UI thread's message loop, so they run
			// while a dialog opened by the editor is pumping messages.
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
				// The dialog must be visible before the user's steps run; stopping the timer first
				// makes them run once, even if they take longer than 50 ms.
				if (dialog != null && dialog.Visible)
				{
					timer.Stop();
					user(dialog);
				}
			};
			timer.Start();
			// No service provider is passed; "Parameters" is the value handed to the editor.
			object value = editor.EditValue(new EditContext(unit), null, "Parameters");
			// Disposing also stops the timer when the dialog never appeared.
			timer.Dispose();
			return value;
		}

		internal static void ClickOK(Form dialog)
		{
			// Throws NullReferenceException when the dialog has no button labelled "OK".
			Find<Button>(dialog, b => b.Text == "OK").PerformClick();
		}

		internal static ProcessComponent Component(string formula, string state)
		{
			// The formula serves as both the chemical formula name and the component name.
			return new ProcessComponent { ChemicalFormulaName = formula, State = state, Component = formula };
		}

		/// <summary>
		/// Two splits of 0.5 each, adding up to one.
		/// </summary>
		private static SplitTank TankSplittingHalfAndHalf()
		{
			SplitTank tank = new SplitTank();
			tank.SplitList.Add(new Split("S-1", 1, 0.5));
			tank.SplitList.Add(new Split("S-2", 2, 0.5));
			return tank;
		}

		[Fact]
		public void SplitFractionsThatAddUpToOneStayOnTheTankThroughSaveAndReopen()
		{
			Document document = new Document();
			SplitTank tank = TankSplittingHalfAndHalf();
			PageFunctionality.AddElementToPage(document.AddPage(), tank);
			EditInDialog<SplitterParametersForm>(new UIParameterEventEditor(), tank, form =>
			{
				SheetView sheet = Sheet(form);
				Assert.Equal(new[] { "S-1", "S-2" }, new[] { sheet.Cells[0, 0].Text, sheet.Cells[1, 0].Text });
				// 0.3 + 0.7 = 1, so the dialog accepts the new fractions.
				sheet.Cells[0, 1].Text = "0.3";
				sheet.Cells[1, 1].Text = "0.7";
				ClickOK(form);
			});

			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				SplitTank reopened = Document.Open(file).Pages[0].Elements.OfType<SplitTank>().Single();
				Assert.Equal(new[] { 0.3, 0.7 }, reopened.SplitList.Cast<Split>().Select(s => s.SplitFraction));
			}
			finally
			{
				File.Delete(file);
			}
		}

		/// <summary>
		/// 0.3 + 0.6 = 0.9 does not add up to one, and "seven tenths" is not a number; both are
		/// rejected and the tank keeps 0.5 and 0.5.
		/// </summary>
		[Theory]
		[InlineData("0.3", "0.6")]
		[InlineData("0.3", "seven tenths")]
		public void SplitFractionsTheDialogRejectsLeaveTheTankAsItWas(string first, string second)
		{
			SplitTank tank = TankSplittingHalfAndHalf();
			using (SplitterParametersForm form = new SplitterParametersForm(tank))
			{
				Sheet(form).Cells[0, 1].Text = first;
				Sheet(form).Cells[1, 1].Text = second;
				Assert.NotNull(form.ApplyParameters());
			}
			Assert.Equal(new[] { 0.5, 0.5 }, tank.SplitList.Cast<Split>().Select(s => s.SplitFraction));
		}

		[Fact]
		public void SeparationsDialogAddsARowPerComponentAndHandsTheFactorsToTheUnit()
		{
			SpiralConcentrator spiral = new SpiralConcentrator();
			spiral.ComponentsList = new ArrayList { Component("SiO2", "(s)"), Component("FeTiO3", "(s)") };
			// Only SiO2 has a separation, so the FeTiO3 row must be added by the form.
			spiral.SeparationsList = new ArrayList { new Separation("SiO2", "(s)", "SiO2", "0.1", "") };
			using (SeparationsForm form = new SeparationsForm(spiral))
			{
				SheetView sheet = Sheet(form);
				// One row per component; the added FeTiO3 row starts at "0.0".
				Assert.Equal(2, sheet.RowCount);
				Assert.Equal("0.0", sheet.Cells[1, 2].Text);
				sheet.Cells[1, 2].Text = "0.95";
				Assert.Null(form.ApplyParameters());
			}
			// The existing entry is kept and the new one follows it, in component order.
			Assert.Equal(new[] { "SiO2 0.1", "FeTiO3 0.95" },
				spiral.SeparationsList.Cast<Separation>().Select(s => s.ChemicalFormulaName + " " + s.Expression));
		}

		[Fact]
		public void ElementPhaseAndReactionPickedAreHandedBackToTheGridThatWritesThemBack()
		{
			VariableValueAndUnit measurement = new VariableValueAndUnit();
			// The variable picks the dialog: an element composition opens the element form, and
			// the result joins element and state, "Cu" and aqueous giving "Cu(aq)".
			measurement.Variable = "Element Composition";
			Assert.Equal("Cu(aq)", EditInDialog<ElementFormNew>(new UICompositionEventEditor(), measurement, form =>
			{
				form.ChemElement = "Cu";
				Find<RadioButton>(form, b => b.Text == "Aqueous").Checked = true;
				ClickOK(form);
			}));

			DesignValueAndUnit design = new DesignValueAndUnit();
			design.Variable = "Phase Separation";
			Assert.Equal("Gas", EditInDialog<PhaseSelectionForm>(new UICompositionEventEditor(), design, form =>
			{
				Find<RadioButton>(form, b => b.Text == "Gas").Checked = true;
				// The phase is applied before OK, and the editor hands back "Gas".
				Find<Button>(form, b => b.Text == "Apply").PerformClick();
				ClickOK(form);
			}));

			// Changing only the variable switches the editor to the reaction dialog, which lists
			// the design's reactions.
			design.Variable = "Reaction";
			design.ReactionList = new ReactionExtList();
			design.ReactionList.ReactionList.Add(new Reaction { ReactionText = "Fe2O3 -> Fe2O3" });
			Assert.Equal("Fe2O3 -> Fe2O3", EditInDialog<ReactionSelectionForm>(new UICompositionEventEditor(), design, form =>
			{
				Find<ListBox>(form).SelectedIndex = 0;
				ClickOK(form);
			}));
		}

		[Fact]
		public void MassPullAndGradationParametersThatAreNotNumbersAreRejected()
		{
			SpiralConcentrator spiral = new SpiralConcentrator();
			using (ConcentrateGradeForm form = new ConcentrateGradeForm(spiral))
			{
				Box(form, "massPullBox").Text = "abc";
				Assert.NotNull(form.ApplyParameters());
			}
			// The rejected mass pull leaves the spiral's percentage at its default "0.0".
			Assert.Equal("0.0", spiral.MassPull.Percentage);

			BallMill mill = new BallMill();
			mill.Model = eMillingModel.GradationCurveOverall;
			using (MillingParametersForm form = new MillingParametersForm(mill))
			{
				// Column 4 of the first row is the first gradation parameter; after rejection the
				// form's curves still read the default 100.0.
				Sheet(form).Cells[0, 4].Text = "wide";
				Assert.NotNull(form.ApplyParameters());
				Assert.Equal("100.0", form.GradationCurves.GradationOverallCurve.GradationCurveParameter1);
			}
		}

		[Fact]
		public void TimerDialogRejectsAPeriodThatIsNotANumberAndWritesItsSettingsAndActions()
		{
			TimerController timer = new TimerController();
			using (ControllerTimerParametersForm form = new ControllerTimerParametersForm(timer))
			{
				// The period is read before the edit so the rejected text can be shown to leave it
				// unchanged.
				string period = timer.CyclePeriod.Time;
				Box(form, "cyclePeriodText").Text = "abc";
				Assert.NotNull(form.ApplyParameters());
				Assert.Equal(period, timer.CyclePeriod.Time);

				Box(form, "cyclePeriodText").Text = "24";
				SheetView sheet = Sheet(form);
				// Row 0 holds one action as x, y and z: 1, 3 and 40.
				sheet.Cells[0, 0].Text = "1";
				sheet.Cells[0, 1].Text = "3";
				sheet.Cells[0, 2].Text = "40";
				Assert.Null(form.ApplyParameters());
			}
			Assert.Equal("24", timer.CyclePeriod.Time);
			// Exactly one action is written, from the one filled row.
			DataXYZ action = (DataXYZ)timer.Data.Cast<object>().Single();
			Assert.Equal(new[] { 1.0, 3.0, 40.0 }, new[] { action.X, action.Y, action.Z });
		}

		[Fact]
		public void PidDialogRejectsAGainThatIsNotANumberAndWritesOneThatIs()
		{
			UnitDesigner designer = new UnitDesigner();
			using (ControllerParametersForm form = new ControllerParametersForm(designer))
			{
				// The gain before the edit, which the rejected "fast" must leave in place.
				double gain = designer.PIDControllerGainConstant;
				Box(form, "gainBox").Text = "fast";
				Assert.NotNull(form.ApplyParameters());
				Assert.Equal(gain, designer.PIDControllerGainConstant);

				Box(form, "gainBox").Text = "2.5";
				Box(form, "integralTimeBox").Text = "30";
				Assert.Null(form.ApplyParameters());
			}
			Assert.Equal(2.5, designer.PIDControllerGainConstant);
			Assert.Equal(30.0, designer.PIDIntegralTimeConstant);
		}

		[Fact]
		public void RampDialogShowsTheRampAndApplyReadsTheEditedPoints()
		{
			RampController ramp = new RampController();
			ramp.Data.Add(new DataXY(0, 20));
			ramp.Data.Add(new DataXY(4, 80));
			using (ControllerRampParametersForm form = new ControllerRampParametersForm(ramp))
			{
				// Shown so the chart paints and its pixels can be read.
				form.Show();
				SheetView sheet = Sheet(form);
				// The chart's plot runs from x = 75 to 393 pixels; its line (green) is highest
				// where the ramp is: at its end, then, with a point down again, in its middle.
				RampControllerUserControl chart = Find<RampControllerUserControl>(form);
				Color line = Color.FromArgb(128, 191, 20);
				Assert.InRange(StyleTests.ModifierTests.FirstPixel(chart, line).X, 385, 393);
				Assert.Equal("80", sheet.Cells[1, 1].Text);
				// A third point (8, 20) brings the ramp down again, so its peak at x = 4 sits
				// mid-plot, near (75 + 393) / 2 = 234 pixels.
				sheet.Cells[2, 0].Text = "8";
				sheet.Cells[2, 1].Text = "20";
				Find<Button>(form, b => b.Text == "Apply").PerformClick();
				Assert.InRange(StyleTests.ModifierTests.FirstPixel(chart, line).X, 226, 240);
			}
			// Apply also writes the edited points to the ramp: x values 0, 4 and 8.
			Assert.Equal(new[] { 0.0, 4.0, 8.0 }, ramp.Data.Cast<DataXY>().Select(p => p.X));
		}
	}
}
