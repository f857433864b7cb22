using System;

namespace DorvoTec
{
	/// <summary>
	/// Base of parameter groups that belong to a unit (the mill parameters): like a value with a
	/// unit, their property changes reach the unit through Parent, and each group clones itself.
	/// </summary>
	[Serializable()]
	public class ValueParameters : BaseValue
	{
		public ValueParameters()
		{
		}

		/// <summary>
		/// A shallow copy; groups holding value objects override it to copy them.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
