namespace IxdaLio
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.IO;
	using System.Reflection;

	/// <summary>
	/// Assembly Loader class. Loads assemblies by name for deserialization: an assembly already
	/// loaded, else one in the pushed private locations, else one the runtime finds.
	/// </summary>
	[
	Description("Assembly Loader class.")
	]
	public static class AssemblyLoader
	{
		/// <summary>
		/// The stack of pushed location collections.
		/// </summary>
		[
		Description("The stack of pushed location collections.")
		]
		private static Stack locations = new Stack();

		/// <summary>
		/// Loads an assembly by its (possibly partial) name. Versions are not compared, since the
		/// assemblies are not strong-named. Throws FileNotFoundException when it is found nowhere.
		/// </summary>
		[
		Description("Loads an assembly by its (possibly partial) name.")
		]
		public static Assembly Load(string assemblyName)
		{
			string name = new AssemblyName(assemblyName).Name;

			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (string.Compare(assembly.GetName().Name, name, true) == 0)
				{
					return assembly;
				}
			}

			lock (locations)
			{
				foreach (StringCollection collection in locations)
				{
					foreach (string location in collection)
					{
						foreach (string extension in new string[] { ".dll", ".exe" })
						{
							string fileName = Path.Combine(location, name + extension);

							if (File.Exists(fileName))
							{
								return Assembly.LoadFrom(fileName);
							}
						}
					}
				}
			}

			return Assembly.Load(name);
		}

		/// <summary>
		/// Removes the locations pushed last.
		/// </summary>
		[
		Description("Removes the locations pushed last.")
		]
		public static void PopLocations()
		{
			lock (locations)
			{
				locations.Pop();
			}
		}

		/// <summary>
		/// Pushes locations (folders) to look for assemblies in, before the earlier ones.
		/// </summary>
		[
		Description("Pushes locations (folders) to look for assemblies in, before the earlier ones.")
		]
		public static void PushLocations(StringCollection locationCollection)
		{
			lock (locations)
			{
				locations.Push(locationCollection);
			}
		}
	} // class AssemblyLoader
} // Namespace
