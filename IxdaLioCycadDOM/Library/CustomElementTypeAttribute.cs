namespace IxdaLio.CycadDOM.Library
{
	#region Using Directives

	using System;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// How an element type is drawn in the library.
	/// </summary>
	public enum eElementDrawingType
	{
		/// <summary>The element draws the same whatever its state.</summary>
		Static,
		/// <summary>The element's drawing follows its data.</summary>
		Dynamic
	}

	/// <summary>
	/// Registers an element class in the library: its toolbox name, its author and the
	/// families (toolbox groups) it is listed in.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	[Description("Registers an element class in the library.")]
	public sealed class CustomElementTypeAttribute : Attribute
	{
		private string name;
		private string author;
		private string[] families;
		private eElementDrawingType drawingType;

		/// <summary>
		/// Registers the class under the name, by the author, in one family.
		/// </summary>
		public CustomElementTypeAttribute(string name, string author, string family)
			: this(name, author, family, new string[0])
		{
		}

		/// <summary>
		/// Registers the class under the name, by the author, in the family and further families.
		/// </summary>
		public CustomElementTypeAttribute(string name, string author, string family, params string[] moreFamilies)
		{
			this.name = name ?? string.Empty;
			this.author = author ?? string.Empty;
			int count = moreFamilies == null ? 0 : moreFamilies.Length;
			this.families = new string[count + 1];
			this.families[0] = family ?? string.Empty;
			for (int i = 0; i < count; i++)
				this.families[i + 1] = moreFamilies[i] ?? string.Empty;
			this.drawingType = eElementDrawingType.Static;
		}

		/// <summary>
		/// Registers the class under the name, by the author, in the family, drawn as given.
		/// </summary>
		public CustomElementTypeAttribute(string name, string author, string family, eElementDrawingType drawingType)
			: this(name, author, family, new string[0])
		{
			this.drawingType = drawingType;
		}

		/// <summary>Gets the toolbox name of the element type.</summary>
		public string Name { get { return this.name; } }

		/// <summary>Gets the author of the element type.</summary>
		public string Author { get { return this.author; } }

		/// <summary>Gets the first family the type is listed in.</summary>
		public string Family { get { return this.families[0]; } }

		/// <summary>Gets every family the type is listed in.</summary>
		public string[] Families { get { return (string[])this.families.Clone(); } }

		/// <summary>Gets how the element type is drawn.</summary>
		public eElementDrawingType DrawingType { get { return this.drawingType; } }
	}
}
