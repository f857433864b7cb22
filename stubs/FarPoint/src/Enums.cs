// Stand-in for FarPoint Spread for WinForms, written for this program because the library can't be had here.
// The enumerations the program names.

namespace FarPoint.Win
{
	/// <summary>Horizontal placement of a header renderer's text.</summary>
	public enum HorizontalAlignment { Left, Center, Right }

	/// <summary>Vertical placement of a header renderer's text.</summary>
	public enum VerticalAlignment { Top, Center, Bottom }

	/// <summary>Whether the system visual styles draw a part of the sheet (kept, not drawn differently).</summary>
	public enum VisualStyles { Auto, On, Off }
}

namespace FarPoint.Win.Spread
{
	/// <summary>Horizontal alignment of a cell; General puts numbers right and text left.</summary>
	public enum CellHorizontalAlignment { General, Left, Center, Right }

	/// <summary>Vertical alignment of a cell; General is centred.</summary>
	public enum CellVerticalAlignment { General, Top, Center, Bottom }

	/// <summary>When a scroll bar shows.</summary>
	public enum ScrollBarPolicy { AsNeeded, Always, Never }

	/// <summary>When the sheet tabs show: kept as a setting (the spread shows its first sheet only).</summary>
	public enum TabStripPolicy { Never }

	/// <summary>Compatibility switches of the control's constructor.</summary>
	public enum LegacyBehaviors { None }
}

namespace FarPoint.Win.Spread.Model
{
	/// <summary>How column headers are labelled by default: A, B, C or 1, 2, 3.</summary>
	public enum ReferenceStyle { A1, R1C1 }
}
