using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace IxdaLio.Serialization
{
	/// <summary>
	/// Serialization Type Binder class.
	/// </summary>
	public class SerializationTypeBinder
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		static SerializationTypeBinder()
		{
			// Setup the types
			typeMappings = new ArrayList();

			// Read all binding files from the assembly path
			foreach (string bindingFile in System.IO.Directory.GetFiles(IxdaLio.Utility.AssemblyLocationHelper.GetAssemblyPath(), "*.bindings"))
			{
				// Each binding file is parsed on its own, and a file that fails to parse is
				// skipped without stopping the others.
				ParseBindingFile(bindingFile);
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		private SerializationTypeBinder()
		{
		}

		/// <summary>
		/// Binds from an old type to a new type.
		/// </summary>
		public static bool BindToNewType(ref string assemblyName, ref string typeName)
		{
			// Hard coded assembly/type mappings
			if (string.Compare(assemblyName, "IxdaLio.DrariRix, Version=1.0.0.1, Culture=neutral, PublicKeyToken=568729d7a1b9869e") == 0)
			{
				// The hard-coded mappings are checked before any file mapping and only match this
				// exact assembly string.
				if (string.Compare(typeName, "IxdaLio.DrariRix.ExtendedShape") == 0)
				{
					typeName = "IxdaLio.DrariRix.Shape";
					return true;
				}

				if (string.Compare(typeName, "IxdaLio.DrariRix.ExtendedShapePrimitiveCollection") == 0)
				{
					typeName = "IxdaLio.DrariRix.ShapePrimitiveCollection";
					return true;
				}
			}

			// This function ensures thread-safety on reading the mappings, but this should be really
			// safe, since the mappings are only modified in the static constructor - and can only
			// be accessed after the static constructor is done
			lock (typeMappings)
			{
				// Look for a binding we have
				foreach (TypeMappingStructure mappingStructure in typeMappings)
				{
					// A wildcard entry had its trailing '*' removed at parse time and matches any
					// assembly name beginning with the remaining text. The type name must still
					// match exactly.
					if (mappingStructure.OldAssemblyIsWildcard)
					{
						if (assemblyName.StartsWith(mappingStructure.OldAssembly) && string.Compare(typeName, mappingStructure.OldType) == 0)
						{
							assemblyName = mappingStructure.NewAssembly;
							typeName = mappingStructure.NewType;
							return true;
						}
					}
					else
					{
						if (string.Compare(assemblyName, mappingStructure.OldAssembly) == 0 && string.Compare(typeName, mappingStructure.OldType) == 0)
						{
							assemblyName = mappingStructure.NewAssembly;
							typeName = mappingStructure.NewType;
							return true;
						}
					}
				}
			}

			// If no match was found, try for a broken placeholder
			assemblyName = "IxdaLio.DrariRix, Version=2.51.0.0, Culture=neutral, PublicKeyToken=568729d7a1b9869e";
			// When nothing matches, the names are always rewritten to the placeholder type and
			// true is returned, so this method never returns false.
			typeName = "IxdaLio.DrariRix.BrokenElementPlaceholder";
			return true;
		}

		/// <summary>
		/// Parses a binding XML file.
		/// </summary>
		static private void ParseBindingFile(string fileName)
		{
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, external entities and DTDs referenced by the file are not
				// fetched.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(fileName);
				if (xmlDocument.DocumentElement.Name == "TypeBindings")
				{
					XmlNodeList nodeList = xmlDocument.GetElementsByTagName("Binding");
					foreach (XmlNode node in nodeList)
					{
						// A Binding element missing one of the four attributes throws here and
						// only that entry is skipped. Mappings are appended in file order, and the
						// first match in BindToNewType wins.
						try
						{
							TypeMappingStructure mappingStructure = new TypeMappingStructure();
							XmlAttribute oldAssemblyAttribute = (XmlAttribute)node.Attributes["OldAssembly"];
							mappingStructure.OldAssembly = oldAssemblyAttribute.Value;
							if (mappingStructure.OldAssembly.EndsWith("*"))
							{
								mappingStructure.OldAssembly = mappingStructure.OldAssembly.TrimEnd('*');
								mappingStructure.OldAssemblyIsWildcard = true;
							}
							XmlAttribute oldTypeAttribute = (XmlAttribute)node.Attributes["OldType"];
							mappingStructure.OldType = oldTypeAttribute.Value;
							XmlAttribute newAssemblyAttribute = (XmlAttribute)node.Attributes["NewAssembly"];
							mappingStructure.NewAssembly = newAssemblyAttribute.Value;
							XmlAttribute newTypeAttribute = (XmlAttribute)node.Attributes["NewType"];
							mappingStructure.NewType = newTypeAttribute.Value;

							// This function ensures thread-safety on adding the mappings - just
							// to be on the safe side
							lock (typeMappings)
							{
								typeMappings.Add(mappingStructure);
							}
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The collection of type mapping structures.
		/// </summary>
		private static ArrayList typeMappings = null;
	}
}
