// Stand-in for Syncfusion Essential Studio Windows Forms Tools (assembly Syncfusion.Tools.Windows),
// a paid library that can't be had here. Written from the program's callers only: key tips of the
// ribbon. Alt (pressed and let go) or Alt+key starts them; a key then clicks the File button or
// selects a tab, and within a selected tab a further key clicks one of its items.
using System.Collections;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// Ribbon key tips for a form: accelerator keys of the File button, tabs and items.
	/// </summary>
	public class SuperAccelerator
	{
		private readonly Hashtable keys = new Hashtable();
		private RibbonControlAdv menuButtonRibbon;
		private string menuButtonKey;
		private bool active;
		private bool altAlone;
		private ToolStripTabItem scope;
		private string typed = string.Empty;

		public SuperAccelerator(Form form)
		{
			form.KeyPreview = true;
			form.KeyDown += new KeyEventHandler(form_KeyDown);
			form.KeyUp += new KeyEventHandler(form_KeyUp);
		}

		/// <summary>
		/// Gives a tab or an item its key tip.
		/// </summary>
		public void SetAccelerator(ToolStripItem item, string key)
		{
			this.keys[item] = key.ToUpperInvariant();
		}

		/// <summary>
		/// Gives the ribbon's File button its key tip.
		/// </summary>
		public void SetMenuButtonAccelerator(RibbonControlAdv ribbon, string key)
		{
			this.menuButtonRibbon = ribbon;
			this.menuButtonKey = key.ToUpperInvariant();
		}

		/// <summary>
		/// Gives a collapsed group's drop-down its key tip; groups here never collapse.
		/// </summary>
		public void SetCollapsedDropDownAccelerator(ToolStripEx strip, string key)
		{
		}

		private void form_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Menu)
			{
				this.altAlone = true;
				return;
			}
			this.altAlone = false;
			if (e.Alt && !this.active)
				Start();
			if (!this.active)
				return;
			if (e.KeyCode == Keys.Escape)
			{
				Stop();
			}
			else
			{
				string key = KeyText(e.KeyCode);
				if (key == null)
					return;
				Press(key);
			}
			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		private void form_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Menu && this.altAlone)
			{
				this.altAlone = false;
				if (this.active)
					Stop();
				else
					Start();
			}
		}

		private void Start()
		{
			this.active = true;
			this.scope = null;
			this.typed = string.Empty;
		}

		private void Stop()
		{
			this.active = false;
			this.scope = null;
			this.typed = string.Empty;
		}

		/// <summary>
		/// Takes one key of a key tip: clicks what it completes, waits while it is the start of
		/// one, and stops when it matches none.
		/// </summary>
		private void Press(string key)
		{
			this.typed += key;
			bool partial = false;
			if (this.scope == null && this.menuButtonRibbon != null && this.menuButtonKey != null)
			{
				if (this.menuButtonKey == this.typed)
				{
					Stop();
					this.menuButtonRibbon.PerformMenuButtonClick();
					return;
				}
				partial |= this.menuButtonKey.StartsWith(this.typed);
			}
			foreach (DictionaryEntry entry in this.keys)
			{
				ToolStripItem item = (ToolStripItem)entry.Key;
				string itemKey = (string)entry.Value;
				if (TabOf(item) != this.scope || !item.Available || !item.Enabled)
					continue;
				if (itemKey == this.typed)
				{
					Fire(item);
					return;
				}
				partial |= itemKey.StartsWith(this.typed);
			}
			if (!partial)
				Stop();
		}

		private void Fire(ToolStripItem item)
		{
			ToolStripTabItem tab = item as ToolStripTabItem;
			if (tab != null)
			{
				// A tab opens the scope of its own items.
				tab.PerformClick();
				this.scope = tab;
				this.typed = string.Empty;
				return;
			}
			Stop();
			item.PerformClick();
		}

		/// <summary>
		/// The tab whose panel holds the item, or null for tabs and items outside the ribbon.
		/// </summary>
		private static ToolStripTabItem TabOf(ToolStripItem item)
		{
			if (item is ToolStripTabItem)
				return null;
			Control control = item.Owner;
			while (control != null && !(control is RibbonPanel))
				control = control.Parent;
			return control == null ? null : ((RibbonPanel)control).TabItem;
		}

		private static string KeyText(Keys key)
		{
			if (key >= Keys.A && key <= Keys.Z)
				return ((char)('A' + (key - Keys.A))).ToString();
			if (key >= Keys.D0 && key <= Keys.D9)
				return ((char)('0' + (key - Keys.D0))).ToString();
			return null;
		}
	}
}
