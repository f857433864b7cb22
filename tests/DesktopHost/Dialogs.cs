using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace CycadProcess.Tests.DesktopHostTests
{
	/// <summary>
	/// Plays the user in the modal dialogs the program opens: each answer waits for the next
	/// dialog of its type; a dialog that shows with no answer waiting is cancelled and counted
	/// (so that no test hangs on it).
	/// </summary>
	internal sealed class Dialogs : IDisposable
	{
		/// <summary>Dialogs that showed with no answer waiting.</summary>
		public int Unexpected;

		private readonly Timer watch = new Timer { Interval = 50 };
		private readonly Queue<Func<Form, bool>> answers = new Queue<Func<Form, bool>>();
		private readonly HashSet<Form> seen = new HashSet<Form>();

		public Dialogs()
		{
			watch.Tick += OnWatch;
		}

		/// <summary>Does what the user does in the next dialog, of type T, once it shows.</summary>
		public void Answer<T>(Action<T> user) where T : Form
		{
			answers.Enqueue(form =>
			{
				if (!(form is T))
					return false;
				user((T)form);
				return true;
			});
			watch.Start();
		}

		/// <summary>Types the path into the next file dialog and presses its Open or Save button.</summary>
		public void PickFile(string path)
		{
			Answer<Form>(dialog =>
			{
				dialog.Controls.OfType<ComboBox>().Single(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				((Button)dialog.AcceptButton).PerformClick();
			});
		}

		/// <summary>
		/// Chooses the item of the popup menu that the next step opens over the form, as the user
		/// does: the menu closes, then the item is clicked. (While Mono tracks a popup menu, only
		/// calls posted to its form run.)
		/// </summary>
		public static void ChooseFromMenu(Form form, Func<MenuItem, bool> item)
		{
			form.BeginInvoke(new MethodInvoker(() =>
			{
				object tracker = typeof(Control).GetProperty("ActiveTracker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
				Menu menu = (Menu)tracker.GetType().GetField("TopMenu").GetValue(tracker);
				tracker.GetType().GetMethod("Deactivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tracker, null);
				menu.MenuItems.Cast<MenuItem>().First(item).PerformClick();
			}));
		}

		private void OnWatch(object sender, EventArgs e)
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
			{
				if (!seen.Add(form))
					continue;
				if (answers.Count == 0 || !answers.Dequeue()(form))
				{
					Unexpected++;
					form.DialogResult = DialogResult.Cancel;
				}
			}
		}

		public void Dispose()
		{
			watch.Dispose();
		}
	}
}
