// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// Styles, skins and the look-and-feel objects; the renderers other than the header ones only hold their settings.

using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// What a cell is painted with.
	/// </summary>
	public class Appearance
	{
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Font Font { get; set; }
		public CellHorizontalAlignment HorizontalAlignment { get; set; }
		public CellVerticalAlignment VerticalAlignment { get; set; }
	}

	/// <summary>
	/// Style settings of a part of a sheet. Empty colours, a null font, General alignments and an unset Locked
	/// are taken from the named style called Parent.
	/// </summary>
	public class StyleInfo
	{
		private bool? locked;

		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Font Font { get; set; }
		public CellHorizontalAlignment HorizontalAlignment { get; set; }
		public CellVerticalAlignment VerticalAlignment { get; set; }
		public ICellRenderer Renderer { get; set; }
		public ICellType CellType { get; set; }
		public FarPoint.Win.VisualStyles VisualStyles { get; set; }

		/// <summary>Name of the named style this one inherits from.</summary>
		public string Parent { get; set; }

		public bool Locked
		{
			get { return this.locked ?? false; }
			set { this.locked = value; }
		}

		internal bool? LockedValue
		{
			get { return this.locked; }
		}
	}

	/// <summary>
	/// A style with a name, which other styles name as their Parent.
	/// </summary>
	public class NamedStyle : StyleInfo
	{
		public NamedStyle(string name)
		{
			this.Name = name;
		}

		public string Name { get; set; }
	}

	/// <summary>
	/// The named styles of a spread.
	/// </summary>
	public class NamedStyleCollection
	{
		private readonly List<NamedStyle> styles = new List<NamedStyle>();

		/// <summary>The style of that name, or null.</summary>
		public NamedStyle this[string name]
		{
			get { return this.styles.Find(s => s.Name == name); }
		}

		public void AddRange(NamedStyle[] styles)
		{
			this.styles.AddRange(styles);
		}
	}

	/// <summary>
	/// A set of styles and renderers for a whole spread.
	/// </summary>
	public class SpreadSkin
	{
		public string Name { get; set; }
		public NamedStyle DefaultStyle { get; set; }
		public NamedStyle ColumnHeaderDefaultStyle { get; set; }
		public NamedStyle RowHeaderDefaultStyle { get; set; }
		public NamedStyle CornerDefaultStyle { get; set; }
		public EnhancedFocusIndicatorRenderer FocusRenderer { get; set; }
		public EnhancedInterfaceRenderer InterfaceRenderer { get; set; }
		public DefaultScrollBarRenderer ScrollBarRenderer { get; set; }
		public DefaultSelectionRenderer SelectionRenderer { get; set; }
	}

	/// <summary>
	/// The built-in skins.
	/// </summary>
	public static class DefaultSkins
	{
		public static readonly SpreadSkin Default = new SpreadSkin { Name = "Default" };
	}

	/// <summary>Draws the frame round the active cell.</summary>
	public class EnhancedFocusIndicatorRenderer
	{
	}

	/// <summary>Draws the scroll bars.</summary>
	public class DefaultScrollBarRenderer
	{
	}

	/// <summary>Draws the selected cells.</summary>
	public class DefaultSelectionRenderer
	{
	}

	/// <summary>Colours of the parts round the cells (tabs, split boxes, gray area).</summary>
	public class EnhancedInterfaceRenderer
	{
		public Color ArrowColorEnabled { get; set; }
		public Color ForeColor { get; set; }
		public Color GrayAreaColor { get; set; }
		public Color RangeGroupBackgroundColor { get; set; }
		public Color RangeGroupButtonBorderColor { get; set; }
		public Color ScrollBoxBackgroundColor { get; set; }
		public Color SheetTabBorderColor { get; set; }
		public Color SheetTabLowerActiveColor { get; set; }
		public Color SheetTabLowerNormalColor { get; set; }
		public Color SheetTabUpperActiveColor { get; set; }
		public Color SheetTabUpperNormalColor { get; set; }
		public Color SplitBarBackgroundColor { get; set; }
		public Color SplitBarDarkColor { get; set; }
		public Color SplitBoxBackgroundColor { get; set; }
		public Color SplitBoxBorderColor { get; set; }
		public Color TabStripBackgroundColor { get; set; }
		public Color TabStripButtonLowerActiveColor { get; set; }
		public Color TabStripButtonLowerNormalColor { get; set; }
		public Color TabStripButtonLowerPressedColor { get; set; }
		public Color TabStripButtonUpperActiveColor { get; set; }
		public Color TabStripButtonUpperNormalColor { get; set; }
		public Color TabStripButtonUpperPressedColor { get; set; }
	}

	/// <summary>Settings of a spread's scroll bar.</summary>
	public class FpScrollBar
	{
		public string Name { get; set; }
		public FpScrollBarButtonCollection Buttons { get; set; }
		public DefaultScrollBarRenderer Renderer { get; set; }
	}

	/// <summary>The buttons a scroll bar shows, as a comma-separated list of names.</summary>
	public class FpScrollBarButtonCollection
	{
		public FpScrollBarButtonCollection(string buttons)
		{
			this.Buttons = buttons;
		}

		public string Buttons { get; }
	}
}
