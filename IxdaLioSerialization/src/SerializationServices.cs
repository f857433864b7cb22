using System;
using System.Drawing;
using System.Reflection;

namespace IxdaLio.Serialization
{
	/// <summary>
	/// SerializationServices static class.
	/// </summary>
	public sealed class SerializationServices
	{
		/// <summary>
		/// Declared private to prevent construction.
		/// </summary>
		private SerializationServices() { }

		/// <summary>
		/// Binds the given assembly and type name into a System.Type structure.
		/// </summary>
		public static System.Type BindToType(string assemblyName, string typeName, System.Reflection.Assembly[] assemblies)
		{
			// Lookup order is the supplied assemblies, then loading by name, then loading by name
			// plus ".dll". The first non-null type wins, and null is returned only when every step
			// fails.
			System.Type returnType = null;

			if (assemblies != null)
			{
				foreach (System.Reflection.Assembly assembly in assemblies)
				{
					// See if we need to process the assembly
					if (assembly.FullName.StartsWith(assemblyName))
					{
						returnType = assembly.GetType(typeName);
						if (returnType != null)
						{
							return returnType;
						}
					}
				}
			}

			// Load failures are swallowed so that the next attempt still runs.
			try
			{
				System.Reflection.Assembly assembly = System.Reflection.Assembly.Load(assemblyName);
				if (assembly != null)
				{
					returnType = assembly.GetType(typeName);
					if (returnType != null)
					{
						return returnType;
					}
				}
			}
			catch
			{
			}

			try
			{
				System.Reflection.Assembly assembly = System.Reflection.Assembly.Load(assemblyName + ".dll");
				if (assembly != null)
				{
					returnType = assembly.GetType(typeName);
					if (returnType != null)
					{
						return returnType;
					}
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// The font converter static structure.
		/// </summary>
		private static FontConverter FontConverter
			= new FontConverter();
	}
}
