/*
 * Tests the reactions editor on a tank by building a tank with six fixed components and the given
 * reaction texts, showing the form, and calling its private click handlers and designer fields by
 * reflection. Every test calls Show before any handler runs. When a handler opens a modal dialog,
 * a 200 ms timer answers it: it accepts the balanced-reaction form with OK, closes any other form,
 * and records what it saw so a test can check which dialogs appeared. The tests cover balancing
 * rows in place, the error path, Ok against Cancel, a save and reopen round trip, and the Gibbs
 * grid's include ticks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorvoTec;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using Xunit;

namespace CycadProcess.Tests.Reactions
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// The reactions editor on a tank, driven through the form's own handlers as its buttons and
	/// menus call them. Dialogs the form opens modally are answered by a timer.
	/// </summary>
	public class ReactionGridFormTests
	{
		private static ProcessComponent Component(string name, string state)
		{
			// The same text is used as both formula name and formula, and the state is the phase
			// suffix that the reaction texts write after each species, such as "(s)".
			ProcessComponent component = new ProcessComponent();
			component.ChemicalFormulaName = name;
			component.ChemicalFormula = name;
			component.State = state;
			return component;
		}

		private static Tank TankWith(params string[] reactions)
		{
			Tank tank = new Tank();
			// The order of these six components sets the order of the rows in the Gibbs grid. Row
			// 2 is therefore Fe2O3, and the expected include list in the last test has six
			// entries.
			tank.ComponentsList = new System.Collections.ArrayList {
				Component("Fe", "(s)"), Component("O2", "(g)"), Component("Fe2O3", "(s)"),
				Component("CH4", "(g)"), Component("CO2", "(g)"), Component("H2O", "(l)") };
			foreach (string text in reactions)
			{
				Reaction reaction = new Reaction();
				reaction.ReactionText = text;
				tank.ReactionList.ReactionList.Add(reaction);
			}
			return tank;
		}

		private static void Call(ReactionGridForm form, string handler)
		{
			// The handlers are private instance methods and are called with the form as sender. A
			// wrong name makes GetMethod return null, so the call fails with a
			// NullReferenceException.
			typeof(ReactionGridForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(form, new object[] { form, EventArgs.Empty });
		}

		private static SheetView Reactions(ReactionGridForm form)
		{
			// The reactions grid is the designer sheet field fpSpread1_Sheet1, and each of its
			// rows holds one reaction text in column 0.
			return (SheetView)typeof(ReactionGridForm).GetField("fpSpread1_Sheet1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>
		/// Runs action while a timer answers every other form that opens (OK for the balanced
		/// reaction, closing message boxes) and returns the type names and captions seen.
		/// </summary>
		private static List<string> Answering(Form main, Action action)
		{
			List<string> seen = new List<string>();
			// A Windows Forms timer ticks through the message loop. It therefore fires only while
			// a modal dialog opened inside action is pumping messages, and the using block stops
			// it once action returns.
			using (Timer timer = new Timer { Interval = 200 })
			{
				timer.Tick += (s, e) =>
				{
					// The open forms are copied first, because closing a form changes
					// Application.OpenForms while it is being looped over.
					foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
					{
						if (open == main)
							continue;
						BalancedReactionForm balanced = open as BalancedReactionForm;
						seen.Add(balanced != null ? "balanced " + balanced.Reaction : open.GetType().Name + " " + open.Text);
						// Setting DialogResult on a modally shown form closes it, so ShowDialog
						// returns OK to the handler.
						if (balanced != null)
							balanced.DialogResult = DialogResult.OK;
						else
							open.Close();
					}
				};
				timer.Start();
				action();
			}
			return seen;
		}

		[Fact]
		public void BalanceWritesTheSmallestWholeCoefficientsBackIntoTheRow()
		{
			Tank tank = TankWith("Fe (s) + O2 (g) -> Fe2O3 (s)", "CH4 (g) + O2 (g) -> CO2 (g) + H2O (l)");
			using (ReactionGridForm form = new ReactionGridForm(tank))
			{
				form.Show();
				SheetView sheet = Reactions(form);
				string[] balanced = { "4 Fe (s) + 3 O2 (g) -> 2 Fe2O3 (s)", "CH4 (g) + 2 O2 (g) -> CO2 (g) + 2 H2O (l)" };
				// Each row is made active before Balance is called, because that handler works on
				// the active row. For example, Fe + O2 -> Fe2O3 becomes 4, 3, 2: 4 Fe equals 2 ×
				// 2, and 3 × 2 = 6 O equals 2 × 3.
				for (int row = 0; row < 2; row++)
				{
					sheet.SetActiveCell(row, 0);
					List<string> seen = Answering(form, () => Call(form, "buttonBalance_Click"));
					// Each balance opens exactly one dialog, the balanced-reaction form showing
					// the result.
					Assert.Equal(new[] { "balanced " + balanced[row] }, seen);
					Assert.Equal(balanced[row], sheet.Cells[row, 0].Text);
				}
			}
		}

		[Fact]
		public void AReactionThatCannotBalanceGetsTheErrorBoxAndStaysAsItWas()
		{
			Tank tank = TankWith("Fe (s) -> O2 (g)");
			using (ReactionGridForm form = new ReactionGridForm(tank))
			{
				form.Show();
				Reactions(form).SetActiveCell(0, 0);
				List<string> seen = Answering(form, () => Call(form, "buttonBalance_Click"));
				// The message box is recorded as its type name followed by its caption, so the
				// check only needs the caption's ending.
				Assert.Single(seen);
				Assert.EndsWith(" Error", seen[0]);
				Assert.Equal("Fe (s) -> O2 (g)", Reactions(form).Cells[0, 0].Text);
			}
		}

		[Fact]
		public void OkStoresTheEditedListAndDropsEmptyRowsWhileCancelLeavesTheUnit()
		{
			// The tank is placed on a page of a document so the edited list can go through Save
			// and Open later.
			Document document = new Document();
			Tank tank = TankWith("Fe (s) + O2 (g) -> Fe2O3 (s)");
			PageFunctionality.AddElementToPage(document.AddPage(), tank);
			// The original list object is kept so the test can tell whether Ok or Cancel replaced
			// it.
			ReactionExtList before = tank.ReactionList;
			using (ReactionGridForm form = new ReactionGridForm(tank))
			{
				form.Show();
				Call(form, "addButton_Click");
				// The added row is blanked and applied, yet Cancel still leaves the same list
				// object holding its single reaction.
				Reactions(form).Cells[1, 0].Text = "";
				Call(form, "applyButton_Click_1");
				Call(form, "cancelButton_Click_1");
			}
			Assert.Same(before, tank.ReactionList);
			Assert.Single(tank.ReactionList.ReactionList);

			using (ReactionGridForm form = new ReactionGridForm(tank))
			{
				form.Show();
				Call(form, "addButton_Click");
				Call(form, "addButton_Click");
				// Compact input is stored in spaced form, "CH4 + 2 O2 -> CO2 + 2 H2O". The blank
				// row 2 is dropped, and the new reaction gets Extent reversibility.
				Reactions(form).Cells[1, 0].Text = "CH4+2O2->CO2+2H2O";
				Reactions(form).Cells[2, 0].Text = "";
				Call(form, "applyButton_Click_1");
				Call(form, "okButton_Click");
			}
			Assert.NotSame(before, tank.ReactionList);
			List<string> texts = tank.ReactionList.ReactionList.ConvertAll(r => r.ReactionText);
			Assert.Equal(new[] { "Fe (s) + O2 (g) -> Fe2O3 (s)", "CH4 + 2 O2 -> CO2 + 2 H2O" }, texts);
			Assert.Equal(eReactionReversible.Extent, tank.ReactionList.ReactionList[1].Reversible);

			// Saving to a temporary file and reopening it checks that the edited texts survive the
			// round trip.
			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				Tank again = (Tank)Document.Open(file).Pages[0].Elements[0];
				Assert.Equal(texts, again.ReactionList.ReactionList.ConvertAll(r => r.ReactionText));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void AddOnTheGibbsTabKeepsTheIncludeTicksOfItsGrid()
		{
			Tank tank = TankWith("Fe (s) + O2 (g) -> Fe2O3 (s)");
			tank.ReactionList.EquilibriumMethod = eEquilibriumMethod.GibbsFreeEnergy;
			using (ReactionGridForm form = new ReactionGridForm(tank))
			{
				form.Show();
				TabControl tabs = (TabControl)typeof(ReactionGridForm).GetField("tabControl1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
				// The Gibbs tab is found by its caption and made current before Add is called.
				tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Gibbs Free Energy Minimization");
				SheetView gibbs = (SheetView)typeof(ReactionGridForm).GetField("fpSpread4_Sheet1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
				Assert.Equal("Fe2O3", gibbs.Cells[2, 0].Text);
				// Column 3 of the Gibbs grid is the include tick, cleared here for Fe2O3.
				gibbs.Cells[2, 3].Value = false;
				Call(form, "addButton_Click");
				Call(form, "okButton_Click");
			}
			tank.ReactionList.noUpdateToThermoParametersList = true;
			// Only index 2, Fe2O3, stays unticked after Add and Ok; the other five components
			// remain included.
			Assert.Equal(new[] { true, true, false, true, true, true }, tank.ReactionList.ThermoParametersList.ConvertAll(p => p.GibbsInclude));
		}
	}
}
