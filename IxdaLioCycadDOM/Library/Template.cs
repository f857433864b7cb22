namespace IxdaLio.CycadDOM.Library
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// A library template: copied elements that can be placed on pages again and again.
	/// </summary>
	[Description("A library template.")]
	public class Template : IDisposable
	{
		private ElementClipping clipping;
		private string name;

		/// <summary>
		/// Creates a template of the copied elements.
		/// </summary>
		public Template(ElementClipping clipping)
		{
			if (clipping == null)
				throw new ArgumentNullException("clipping");
			this.clipping = clipping;
			this.name = string.Empty;
		}

		/// <summary>
		/// Gets the copied elements of the template.
		/// </summary>
		public ElementClipping Clipping
		{
			get { return this.clipping; }
		}

		/// <summary>
		/// Gets or sets the name of the template.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set { this.name = value ?? string.Empty; }
		}

		/// <summary>
		/// Puts a copy of the template's elements on the page and returns them.
		/// </summary>
		public ArrayList PasteToPage(Page page)
		{
			if (this.clipping == null)
				throw new ObjectDisposedException("Template");
			int zOrder = page.Elements.Count;
			ArrayList pasted = this.clipping.PasteToPage(page, ref zOrder);
			return pasted ?? new ArrayList();
		}

		/// <summary>
		/// Releases the copied elements.
		/// </summary>
		public void Dispose()
		{
			this.clipping = null;
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
