#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace IxdaLio.ToolboxCore
{
	/// <summary>
	/// Lines up the plain menu items of a menu with its Cool menu items: while attached, every
	/// item that is not a CoolMenuItem (separators added as "-", items that elements add) is
	/// drawn by the organizer with the same image column, so the texts of one menu start at one
	/// edge. Dispose gives the items back their own drawing.
	/// </summary>
	[Description("Cool Menu Organizer class.")]
	public sealed class CoolMenuOrganizer : IDisposable
	{
		#region Methods

		/// <summary>
		/// Attaches the organizer to the items of the menu and of its submenus.
		/// </summary>
		[Description("Attaches the organizer to the items of the menu and of its submenus.")]
		public void AttachMenu(Menu menu)
		{
			foreach (MenuItem item in menu.MenuItems)
			{
				if (!(item is CoolMenuItem) && !item.OwnerDraw)
				{
					item.OwnerDraw = true;
					item.MeasureItem += new MeasureItemEventHandler(this.item_MeasureItem);
					item.DrawItem += new DrawItemEventHandler(this.item_DrawItem);
					this.attachedItems.Add(item);
				}
				AttachMenu(item);
			}
		}

		/// <summary>
		/// Detaches the organizer from every item it drew.
		/// </summary>
		[Description("Detaches the organizer from every item it drew.")]
		public void Dispose()
		{
			foreach (MenuItem item in this.attachedItems)
			{
				item.MeasureItem -= new MeasureItemEventHandler(this.item_MeasureItem);
				item.DrawItem -= new DrawItemEventHandler(this.item_DrawItem);
				item.OwnerDraw = false;
			}
			this.attachedItems.Clear();
		}

		/// <summary>
		/// Draws a plain item: a separator line or the text after the image column.
		/// </summary>
		[Description("Draws a plain item.")]
		private void item_DrawItem(object sender, DrawItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			bool selected = (e.State & DrawItemState.Selected) != 0 && item.Enabled;
			using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : SystemColors.Menu))
			{
				e.Graphics.FillRectangle(back, e.Bounds);
			}
			if (item.Text == "-")
			{
				int y = e.Bounds.Top + e.Bounds.Height / 2;
				e.Graphics.DrawLine(SystemPens.ControlDark, e.Bounds.Left + ImageColumnWidth, y, e.Bounds.Right, y);
				return;
			}
			Color textColor = !item.Enabled ? SystemColors.GrayText : (selected ? SystemColors.HighlightText : SystemColors.MenuText);
			Rectangle textRect = Rectangle.FromLTRB(e.Bounds.Left + ImageColumnWidth + 4, e.Bounds.Top, e.Bounds.Right - 4, e.Bounds.Bottom);
			TextRenderer.DrawText(e.Graphics, item.Text, SystemInformation.MenuFont, textRect, textColor,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}

		/// <summary>
		/// Measures a plain item as a CoolMenuItem of the same text measures.
		/// </summary>
		[Description("Measures a plain item.")]
		private void item_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			if (item.Text == "-")
			{
				e.ItemHeight = 5;
				e.ItemWidth = ImageColumnWidth;
				return;
			}
			Size textSize = TextRenderer.MeasureText(item.Text, SystemInformation.MenuFont);
			e.ItemWidth = textSize.Width + ImageColumnWidth + 24;
			e.ItemHeight = Math.Max(textSize.Height + 4, ImageColumnWidth);
		}
		#endregion Methods

		#region Members

		/// <summary>
		/// Width of the column that holds the image or check mark, as in CoolMenuItem.
		/// </summary>
		[Description("Width of the image column.")]
		private const int ImageColumnWidth = 20;

		/// <summary>
		/// The items the organizer draws.
		/// </summary>
		[Description("The items the organizer draws.")]
		private ArrayList attachedItems = new ArrayList();
		#endregion Members
	}
}
