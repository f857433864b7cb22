namespace IxdaLio.CycadDOM.Library
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Reflection;

	#endregion

	/// <summary>
	/// An assembly whose element types are in the library.
	/// </summary>
	[Description("An assembly whose element types are in the library.")]
	public class LibraryAssembly
	{
		private Assembly assembly;
		private ArrayList elementTypes = new ArrayList();

		/// <summary>
		/// Creates the library entry of an assembly.
		/// </summary>
		public LibraryAssembly(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");
			this.assembly = assembly;
		}

		/// <summary>Gets the assembly.</summary>
		public Assembly Assembly { get { return this.assembly; } }

		/// <summary>Gets the simple name of the assembly.</summary>
		public string AssemblyName { get { return this.assembly.GetName().Name; } }

		/// <summary>Gets the element types of the assembly, in the order of the assembly.</summary>
		public TemplateInstanceType[] ElementTypes
		{
			get { return (TemplateInstanceType[])this.elementTypes.ToArray(typeof(TemplateInstanceType)); }
		}

		internal void Add(TemplateInstanceType type)
		{
			this.elementTypes.Add(type);
		}

		public override string ToString()
		{
			return this.AssemblyName;
		}
	}

	/// <summary>
	/// An element type of the library: a class marked with <see cref="CustomElementTypeAttribute"/>.
	/// </summary>
	[Description("An element type of the library.")]
	public class TemplateInstanceType
	{
		private LibraryAssembly owner;
		private Type elementType;
		private CustomElementTypeAttribute attribute;

		/// <summary>
		/// Creates the library entry of an element class.
		/// </summary>
		public TemplateInstanceType(LibraryAssembly owner, Type elementType, CustomElementTypeAttribute attribute)
		{
			if (elementType == null)
				throw new ArgumentNullException("elementType");
			if (attribute == null)
				throw new ArgumentNullException("attribute");
			this.owner = owner;
			this.elementType = elementType;
			this.attribute = attribute;
		}

		/// <summary>Gets the assembly entry the type belongs to.</summary>
		public LibraryAssembly Owner { get { return this.owner; } }

		/// <summary>Gets the full name of the element class.</summary>
		public string InstanceType { get { return this.elementType.FullName; } }

		/// <summary>Gets the element class.</summary>
		public Type ElementType { get { return this.elementType; } }

		/// <summary>Gets the toolbox name of the type.</summary>
		public string TypeName { get { return this.attribute.Name; } }

		/// <summary>Gets the author of the type.</summary>
		public string Author { get { return this.attribute.Author; } }

		/// <summary>Gets the families the type is listed in.</summary>
		public string[] Families { get { return this.attribute.Families; } }

		/// <summary>Gets how the type is drawn.</summary>
		public eElementDrawingType DrawingType { get { return this.attribute.DrawingType; } }

		/// <summary>
		/// Creates a new element of the type through its parameterless constructor.
		/// </summary>
		public Element CreateInstance()
		{
			return (Element)Activator.CreateInstance(this.elementType, true);
		}

		public override string ToString()
		{
			return this.TypeName;
		}
	}

	/// <summary>
	/// Names an element type to convert elements to: its assembly, class and toolbox name.
	/// </summary>
	[Description("Names an element type to convert elements to.")]
	public class TemplateInstanceTypeDescriptor
	{
		private string assemblyName;
		private string instanceType;
		private string typeName;

		/// <summary>
		/// Creates the descriptor.
		/// </summary>
		public TemplateInstanceTypeDescriptor(string assemblyName, string instanceType, string typeName)
		{
			this.assemblyName = assemblyName;
			this.instanceType = instanceType;
			this.typeName = typeName;
		}

		/// <summary>Gets the simple name of the assembly.</summary>
		public string AssemblyName { get { return this.assemblyName; } }

		/// <summary>Gets the full name of the element class.</summary>
		public string InstanceType { get { return this.instanceType; } }

		/// <summary>Gets the toolbox name of the type.</summary>
		public string TypeName { get { return this.typeName; } }

		/// <summary>
		/// Finds the element class among the loaded assemblies (null if it is not loaded).
		/// </summary>
		public Type ResolveType()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.GetName().Name != this.assemblyName)
					continue;
				Type type = assembly.GetType(this.instanceType, false);
				if (type != null)
					return type;
			}
			return null;
		}
	}
}
