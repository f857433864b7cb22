namespace IxdaLio.Serialization
{
	using System;
	using System.IO;
	using System.ComponentModel;
	using System.Collections;
	using System.Reflection;

	using IxdaLio;
	using IxdaLio.Utility;

	/// <summary>
	/// Type Hash Descriptor class.
	/// </summary>
	[
	Description("Type Hash Descriptor class.")
	]
	public class TypeHashDescriptor
	{
		/// <summary>
		/// The assembly cache for the type descriptors.
		/// </summary>
		[
		Description("The assembly cache for the type descriptors.")
		]
		private static Hashtable assemblyCache = new Hashtable();

		/// <summary>
		/// The assembly name for the type.
		/// </summary>
		[
		Description("The assembly name for the type.")
		]
		private string assemblyName;

		/// <summary>
		/// The significant field count for versions in assembly names.
		/// </summary>
		[
		Description("The significant field count for versions in assembly names.")
		]
		private const int SignificantFieldCount = 3;

		/// <summary>
		/// The cached type for this type descriptor.
		/// </summary>
		[
		Description("The cached type for this type descriptor.")
		]
		private Type typeCache;

		/// <summary>
		/// The type name for the type.
		/// </summary>
		[
		Description("The type name for the type.")
		]
		private string typeName;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public TypeHashDescriptor(Type type)
		{
			assemblyName = type.Assembly.FullName;
			typeName = type.FullName;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public TypeHashDescriptor(string assemblyName, string typeName)
		{
			this.assemblyName = assemblyName;
			this.typeName = typeName;
		}

		/// <summary>
		/// Clears the assembly cache for the type descriptors.
		/// </summary>
		[
		Description("Clears the assembly cache for the type descriptors.")
		]
		public static void ClearAssemblyCache()
		{
			lock (assemblyCache)
			{
				assemblyCache.Clear();
			}
		}

		/// <summary>
		/// Determines if this type hash descriptor is for the given type.
		/// </summary>
		[
		Description("Determines if this type hash descriptor is for the given type.")
		]
		public bool Equals(Type type)
		{
			string actualAssemblyName = ReduceVersion(type.Assembly.FullName, SignificantFieldCount);
			string descriptorAssemblyName = ReduceVersion(AssemblyName, SignificantFieldCount);

			if (actualAssemblyName != descriptorAssemblyName)
			{
				return false;
			}

			return type.FullName == TypeName;
		}

		internal static Assembly LoadAssemblyFromCache(string assemblyName)
		{
			Assembly result = null;

			lock (assemblyCache)
			{
				if (assemblyCache.Contains(assemblyName))
				{
					return assemblyCache[assemblyName] as Assembly;
				}

				result = AssemblyLoader.Load(assemblyName);

				if (result != null)
				{
					assemblyCache.Add(assemblyName, result);
				}
			}

			return result;
		}

		/// <summary>
		/// Primes the assembly cache for the type descriptors by adding a pre-loaded assembly.
		/// </summary>
		[
		Description("Primes the assembly cache for the type descriptors by adding a pre-loaded assembly.")
		]
		public static void PrimeAssemblyCache(Assembly assembly)
		{
			string reducedName = ReduceVersion(assembly.FullName, SignificantFieldCount);

			lock (assemblyCache)
			{
				if (!assemblyCache.Contains(reducedName))
				{
					assemblyCache.Add(reducedName, assembly);
				}
			}
		}

		/// <summary>
		/// Reduces the version field count of a string-based, fully-qualified assembly name.
		/// </summary>
		[
		Description("Reduces the version field count of a string-based, fully-qualified assembly name.")
		]
		private static string ReduceVersion(string assemblyName, int fieldCount)
		{
			string versionString;
			int versionIndex = assemblyName.IndexOf("Version=");
			int commaIndex;

			if (versionIndex == -1)
			{
				return assemblyName;
			}

			commaIndex = assemblyName.IndexOf(',', versionIndex+8);

			if (commaIndex == -1)
			{
				versionString = assemblyName.Substring(versionIndex + 8).Trim();
			}
			else
			{
				versionString = assemblyName.Substring(versionIndex + 8, commaIndex - (versionIndex + 8)).Trim();
			}

			Version version = new Version(versionString);
			string result = assemblyName.Substring(0, versionIndex + 8) + version.ToString(fieldCount) + (commaIndex == -1 ? "" : assemblyName.Substring(commaIndex));

			return result;
		}

		/// <summary>
		/// The assembly name for the type.
		/// </summary>
		[
		Description("The assembly name for the type.")
		]
		public string AssemblyName
		{
			get
			{
				return assemblyName;
			}
		}

		/// <summary>
		/// The type object instance for the type.
		/// </summary>
		[
		Description("The type object instance for the type.")
		]
		public Type Type
		{
			get
			{
				Type result = null;

				if (typeCache != null)
				{
					return typeCache;
				}

				string tempAssemblyName = TypeMappingHelper.MapAssemblyFromDundasToBravotor(ReduceVersion(AssemblyName, SignificantFieldCount));
				string tempTypeName = TypeMappingHelper.MapTypeFromDundasToBravotor(TypeName);

				try
				{
					typeCache = LoadAssemblyFromCache(tempAssemblyName).GetType(tempTypeName, true, false);
					result = (Type) typeCache;
				}
				catch (FileNotFoundException)
				{
					if (!SerializationTypeBinder.BindToNewType(ref tempAssemblyName, ref tempTypeName))
					{
						throw;
					}
				}
				catch (FileLoadException)
				{
					if (!SerializationTypeBinder.BindToNewType(ref tempAssemblyName, ref tempTypeName))
					{
						throw;
					}
				}
				catch (ReflectionTypeLoadException)
				{
					if (!SerializationTypeBinder.BindToNewType(ref tempAssemblyName, ref tempTypeName))
					{
						throw;
					}
				}
				catch	(TypeLoadException)
				{
					if (!SerializationTypeBinder.BindToNewType(ref tempAssemblyName, ref tempTypeName))
					{
						throw;
					}
				}

				if (result == null)
				{
					typeCache = LoadAssemblyFromCache(tempAssemblyName).GetType(tempTypeName, true, false);
					result = typeCache;
				}

				return result;
			}
		}

		/// <summary>
		/// The type name for the type.
		/// </summary>
		[
		Description("The type name for the type.")
		]
		public string TypeName
		{
			get
			{
				return typeName;
			}
		}
	} // class TypeHashDescriptor
} // Namespace
