using System;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for CycadDesignAttribute.	
	/// </summary>
	/// 
	public class CycadDesignAttribute : Attribute
	{
		/// <summary>
		/// Marker attribute: the expandable converters list only properties that carry it.
		/// </summary>
		public CycadDesignAttribute()
		{
		}
	}
}
