#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace IxdaLio.ToolboxCore
{
	/// <summary>
	/// A classic menu item that draws itself with an image beside its text. The image column is
	/// always reserved, so items with and without images line up in one menu.
	/// </summary>
	[Description("Cool Menu Item class.")]
	[ToolboxItem(false)]
	public class CoolMenuItem : MenuItem
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public CoolMenuItem()
			: this(string.Empty, null, true, null)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public CoolMenuItem(string text)
			: this(text, null, true, null)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public CoolMenuItem(string text, Image image)
			: this(text, image, true, null)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public CoolMenuItem(string text, EventHandler onClick)
			: this(text, null, true, onClick)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public CoolMenuItem(string text, bool enabled, EventHandler onClick)
			: this(text, null, enabled, onClick)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public CoolMenuItem(string text, Image image, EventHandler onClick)
			: this(text, image, true, onClick)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public CoolMenuItem(string text, Image image, bool enabled, EventHandler onClick)
			: base(text)
		{
			this.imageMenuItem = image;
			this.Enabled = enabled;
			if (onClick != null)
			{
				this.Click += onClick;
			}
			// Owner drawing lets the image stand beside the text.
			this.OwnerDraw = true;
		}
		#endregion Constructors

		#region Drawing

		/// <summary>
		/// Measures the item: the image column, the text and the shortcut text.
		/// </summary>
		[Description("Measures the item.")]
		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			base.OnMeasureItem(e);
			if (this.IsSeparator)
			{
				e.ItemHeight = 5;
				e.ItemWidth = ImageColumnWidth;
				return;
			}
			Size textSize = TextRenderer.MeasureText(this.DisplayText + ShortcutText, SystemInformation.MenuFont);
			// A top-level item of a main menu has no image column.
			e.ItemWidth = textSize.Width + (this.IsTopLevel ? 4 : ImageColumnWidth + 24);
			e.ItemHeight = Math.Max(textSize.Height + 4, this.IsTopLevel ? 0 : ImageColumnWidth);
		}

		/// <summary>
		/// Draws the item: highlight, image or check mark, text and shortcut.
		/// </summary>
		[Description("Draws the item.")]
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			Graphics g = e.Graphics;
			Rectangle bounds = e.Bounds;
			bool selected = (e.State & DrawItemState.Selected) != 0 && this.Enabled;
			using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : SystemColors.Menu))
			{
				g.FillRectangle(back, bounds);
			}
			if (this.IsSeparator)
			{
				int y = bounds.Top + bounds.Height / 2;
				g.DrawLine(SystemPens.ControlDark, bounds.Left + ImageColumnWidth, y, bounds.Right, y);
				return;
			}
			int textLeft = bounds.Left + 2;
			if (!this.IsTopLevel)
			{
				Rectangle imageRect = new Rectangle(bounds.Left + 2, bounds.Top + (bounds.Height - 16) / 2, 16, 16);
				if (this.imageMenuItem != null && this.showImage)
				{
					if (this.Enabled)
						g.DrawImage(this.imageMenuItem, imageRect);
					else
						ControlPaint.DrawImageDisabled(g, this.imageMenuItem, imageRect.X, imageRect.Y, SystemColors.Menu);
				}
				if (this.Checked)
				{
					ControlPaint.DrawMenuGlyph(g, imageRect, MenuGlyph.Checkmark);
				}
				textLeft = bounds.Left + ImageColumnWidth + 4;
			}
			Color textColor = !this.Enabled ? SystemColors.GrayText : (selected ? SystemColors.HighlightText : SystemColors.MenuText);
			Rectangle textRect = new Rectangle(textLeft, bounds.Top, bounds.Right - textLeft - 4, bounds.Height);
			if (this.showText)
			{
				TextRenderer.DrawText(g, this.DisplayText, SystemInformation.MenuFont, textRect, textColor,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
			if (ShortcutText.Length > 0)
			{
				TextRenderer.DrawText(g, ShortcutText.Trim(), SystemInformation.MenuFont, textRect, textColor,
					TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
		}

		/// <summary>
		/// The text as drawn: without the text the flags hide.
		/// </summary>
		[Description("The text as drawn.")]
		private string DisplayText
		{
			get
			{
				return this.showText ? this.Text : string.Empty;
			}
		}

		/// <summary>
		/// True for a separator item (text "-").
		/// </summary>
		[Description("True for a separator item.")]
		private bool IsSeparator
		{
			get
			{
				return this.Text == "-";
			}
		}

		/// <summary>
		/// True for an item that stands in a main menu bar.
		/// </summary>
		[Description("True for an item that stands in a main menu bar.")]
		private bool IsTopLevel
		{
			get
			{
				return this.Parent is MainMenu;
			}
		}

		/// <summary>
		/// The shortcut as text, with leading spaces, or empty when there is none.
		/// </summary>
		[Description("The shortcut as text.")]
		private string ShortcutText
		{
			get
			{
				if (this.Shortcut == Shortcut.None || !this.ShowShortcut)
					return string.Empty;
				return "    " + TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString((Keys)this.Shortcut);
			}
		}
		#endregion Drawing

		#region Properties

		/// <summary>
		/// The image drawn beside the text.
		/// </summary>
		[Description("The image drawn beside the text.")]
		public Image ImageMenuItem
		{
			get
			{
				return this.imageMenuItem;
			}
			set
			{
				this.imageMenuItem = value;
			}
		}

		/// <summary>
		/// The flag to draw the image.
		/// </summary>
		[Description("The flag to draw the image.")]
		public bool ShowImage
		{
			get
			{
				return this.showImage;
			}
			set
			{
				this.showImage = value;
			}
		}

		/// <summary>
		/// The flag to draw the text.
		/// </summary>
		[Description("The flag to draw the text.")]
		public bool ShowText
		{
			get
			{
				return this.showText;
			}
			set
			{
				this.showText = value;
			}
		}

		/// <summary>
		/// The tooltip (description) text of the item.
		/// </summary>
		[Description("The tooltip (description) text of the item.")]
		public string ToolTipText
		{
			get
			{
				return this.toolTipText;
			}
			set
			{
				this.toolTipText = value;
			}
		}
		#endregion Properties

		#region Members

		/// <summary>
		/// Width of the column that holds the image or check mark.
		/// </summary>
		[Description("Width of the image column.")]
		private const int ImageColumnWidth = 20;

		/// <summary>
		/// The image drawn beside the text.
		/// </summary>
		[Description("The image drawn beside the text.")]
		private Image imageMenuItem;

		/// <summary>
		/// The flag to draw the image.
		/// </summary>
		[Description("The flag to draw the image.")]
		private bool showImage = true;

		/// <summary>
		/// The flag to draw the text.
		/// </summary>
		[Description("The flag to draw the text.")]
		private bool showText = true;

		/// <summary>
		/// The tooltip (description) text of the item.
		/// </summary>
		[Description("The tooltip (description) text of the item.")]
		private string toolTipText = string.Empty;
		#endregion Members
	}
}
