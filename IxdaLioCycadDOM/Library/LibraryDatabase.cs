namespace IxdaLio.CycadDOM.Library
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Reflection;
	using System.Windows.Forms;

	#endregion

	/// <summary>
	/// The element library: the element types of the registered assemblies (the classes marked
	/// with <see cref="CustomElementTypeAttribute"/>), listed by family for the toolbox, and the
	/// creation of elements from a library item dropped on a page.
	/// </summary>
	[Description("The element library.")]
	public class LibraryDatabase
	{
		#region Private Data Members

		private ArrayList assemblies = new ArrayList();
		private ArrayList families = new ArrayList();
		private Hashtable typesByFamily = new Hashtable();

		#endregion

		#region Construction

		/// <summary>
		/// Creates an empty library.
		/// </summary>
		public LibraryDatabase()
		{
		}

		/// <summary>
		/// Creates a library of the element types of the assemblies.
		/// </summary>
		public LibraryDatabase(params Assembly[] assemblies)
		{
			if (assemblies != null)
			{
				foreach (Assembly assembly in assemblies)
					this.AddAssembly(assembly);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the assemblies in the library.
		/// </summary>
		public LibraryAssembly[] Assemblies
		{
			get { return (LibraryAssembly[])this.assemblies.ToArray(typeof(LibraryAssembly)); }
		}

		/// <summary>
		/// Gets the families, in the order they were first met.
		/// </summary>
		public string[] Families
		{
			get { return (string[])this.families.ToArray(typeof(string)); }
		}

		#endregion

		#region Filling

		/// <summary>
		/// Adds the element types of the assembly (each non-abstract element class marked with
		/// <see cref="CustomElementTypeAttribute"/>) and returns its library entry. An assembly
		/// already in the library is not added again.
		/// </summary>
		public LibraryAssembly AddAssembly(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");
			foreach (LibraryAssembly known in this.assemblies)
			{
				if (known.Assembly == assembly)
					return known;
			}

			LibraryAssembly entry = new LibraryAssembly(assembly);
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types;
			}
			foreach (Type type in types)
			{
				if (type == null || type.IsAbstract || !typeof(Element).IsAssignableFrom(type))
					continue;
				object[] attributes = type.GetCustomAttributes(typeof(CustomElementTypeAttribute), false);
				if (attributes.Length == 0)
					continue;
				TemplateInstanceType elementType = new TemplateInstanceType(entry, type, (CustomElementTypeAttribute)attributes[0]);
				entry.Add(elementType);
				foreach (string family in elementType.Families)
				{
					ArrayList list = this.typesByFamily[family] as ArrayList;
					if (list == null)
					{
						list = new ArrayList();
						this.typesByFamily[family] = list;
						this.families.Add(family);
					}
					list.Add(elementType);
				}
			}
			this.assemblies.Add(entry);
			return entry;
		}

		/// <summary>
		/// Loads the assembly from the file and adds its element types.
		/// </summary>
		public LibraryAssembly AddAssembly(string assemblyFile)
		{
			return this.AddAssembly(Assembly.LoadFrom(assemblyFile));
		}

		#endregion

		#region Lookups

		/// <summary>
		/// Returns the element types listed in the family, in the order they were added.
		/// </summary>
		public TemplateInstanceType[] GetElementTypes(string family)
		{
			ArrayList list = family == null ? null : this.typesByFamily[family] as ArrayList;
			if (list == null)
				return new TemplateInstanceType[0];
			return (TemplateInstanceType[])list.ToArray(typeof(TemplateInstanceType));
		}

		/// <summary>
		/// Returns every element type of the library once.
		/// </summary>
		public TemplateInstanceType[] GetElementTypes()
		{
			ArrayList all = new ArrayList();
			foreach (LibraryAssembly entry in this.assemblies)
				all.AddRange(entry.ElementTypes);
			return (TemplateInstanceType[])all.ToArray(typeof(TemplateInstanceType));
		}

		/// <summary>
		/// Finds the element type of the class, or null.
		/// </summary>
		public TemplateInstanceType FindElementType(Type type)
		{
			foreach (TemplateInstanceType elementType in this.GetElementTypes())
			{
				if (elementType.ElementType == type)
					return elementType;
			}
			return null;
		}

		/// <summary>
		/// Finds the first element type of the toolbox name (in the given family, or in any
		/// family when it is null), or null.
		/// </summary>
		public TemplateInstanceType FindElementType(string typeName, string family)
		{
			TemplateInstanceType[] candidates = family == null ? this.GetElementTypes() : this.GetElementTypes(family);
			foreach (TemplateInstanceType elementType in candidates)
			{
				if (elementType.TypeName == typeName)
					return elementType;
			}
			return null;
		}

		#endregion

		#region Drag and drop

		/// <summary>
		/// Returns the library item that drag data carries (a <see cref="TemplateInstanceType"/>,
		/// an element class or a <see cref="Template"/>), or null.
		/// </summary>
		public static object GetDropData(IDataObject data)
		{
			if (data == null)
				return null;
			Type[] formats = { typeof(TemplateInstanceType), typeof(Template), typeof(Type) };
			foreach (Type format in formats)
			{
				if (!data.GetDataPresent(format))
					continue;
				object item = data.GetData(format);
				if (item is Type && !typeof(Element).IsAssignableFrom((Type)item))
					continue;
				if (item != null)
					return item;
			}
			foreach (string format in data.GetFormats())
			{
				object item = data.GetData(format);
				if (item is TemplateInstanceType || item is Template)
					return item;
				if (item is Type && typeof(Element).IsAssignableFrom((Type)item) && !((Type)item).IsAbstract)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Creates the elements of a library item on the page: a new element of an element type,
		/// or the elements of a template. Returns the created elements (a template's are already
		/// on the page; the others are not yet).
		/// </summary>
		public static SimpleElementCollection CreateElements(object item, Page page)
		{
			SimpleElementCollection result = new SimpleElementCollection();
			TemplateInstanceType elementType = item as TemplateInstanceType;
			if (elementType != null)
			{
				result.Add(elementType.CreateInstance());
				return result;
			}
			Type type = item as Type;
			if (type != null)
			{
				result.Add((Element)Activator.CreateInstance(type, true));
				return result;
			}
			Template template = item as Template;
			if (template != null && page != null)
				result.AddRange(template.PasteToPage(page));
			return result;
		}

		#endregion
	}
}
