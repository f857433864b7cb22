using System.ComponentModel;
using System.Collections;

namespace IxdaLio.Registrar
{
	/// <summary>Registration Instance Map class.</summary>
	[Description("Registration Instance Map class.")]
	public sealed class RegistrationInstanceMap:DictionaryBase
	{
		/// <summary>Adds a registry component dictionary to the dictionary.</summary>
		[Description("Adds a registry component dictionary to the dictionary.")]
		public void Add(string folder,RegistryComponentDictionary dictionary)
		{
			// Keys are expected in lower case; RegistrationManager lowers the folder before every
			// call, so lookups are case-insensitive only through that caller.
			Dictionary.Add(folder,dictionary);
		}

		/// <summary>Determines if a registry component dictionary is in the dictionary.</summary>
		[Description("Determines if a registry component dictionary is in the dictionary.")]
		public bool Contains(string folder)
		{
			return Dictionary.Contains(folder);
		}

		/// <summary>Finds the key of the first instance of the registry component dictionary in the dictionary.</summary>
		[Description("Finds the key of the first instance of the registry component dictionary in the dictionary.")]
		public string FindFirst(RegistryComponentDictionary dictionary)
		{
			foreach (DictionaryEntry entry in Dictionary)
			{
				// Reference comparison, so only the same dictionary instance matches; with several
				// keys holding it, whichever the hashtable enumerates first is returned.
				if (entry.Value == dictionary)
				{
					return entry.Key as string;
				}
			}
			// Null means the dictionary is not in the map at all.
			return null;
		}

		/// <summary>Removes a registry component dictionary from the dictionary.</summary>
		[Description("Removes a registry component dictionary from the dictionary.")]
		public void Remove(string folder)
		{
			Dictionary.Remove(folder);
		}

		/// <summary>The RegistryComponentDictionary at a specified name.</summary>
		[Description("The RegistryComponentDictionary at a specified name.")]
		public RegistryComponentDictionary this[string folder]
		{
			// A missing folder yields null rather than throwing, so callers check Contains first.
			get{return Dictionary[folder] as RegistryComponentDictionary;}
			set{Dictionary[folder] = value;}
		}
	}
}
