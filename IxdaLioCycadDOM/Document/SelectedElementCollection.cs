namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System.ComponentModel;

	#endregion

	/// <summary>
	/// The selection of a page. The selected state of the elements follows the list: an element
	/// added is selected, an element removed (also by clearing the list) is not.
	/// </summary>
	[Description("The selection of a page.")]
	public class SelectedElementCollection : SimpleElementCollection
	{
		protected override void OnObjectAdded(object value)
		{
			((Element)value).SetSelectedFlag(true);
		}

		protected override void OnObjectRemoved(object value)
		{
			((Element)value).SetSelectedFlag(false);
		}
	}
}
