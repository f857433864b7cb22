#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;

#endregion

namespace IxdaLio.ToolboxCore
{
	/// <summary>
	/// A menu item that carries the value it stands for (a colour, a gradient type, ...), so one
	/// click handler serves every item of a list menu.
	/// </summary>
	[Description("Value Menu Item class.")]
	[ToolboxItem(false)]
	public class ValueMenuItem : CoolMenuItem
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public ValueMenuItem(object value, string text, Image image, EventHandler onClick)
			: base(text, image, onClick)
		{
			this.value = value;
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// The value the item stands for.
		/// </summary>
		[Description("The value the item stands for.")]
		public object Value
		{
			get
			{
				return this.value;
			}
		}
		#endregion Properties

		#region Members

		/// <summary>
		/// The value the item stands for.
		/// </summary>
		[Description("The value the item stands for.")]
		private object value;
		#endregion Members
	}
}
