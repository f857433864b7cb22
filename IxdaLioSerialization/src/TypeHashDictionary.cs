namespace IxdaLio.Serialization
{
	using System;
	using System.IO;
	using System.ComponentModel;
	using System.Collections;

	using IxdaLio;

	/// <summary>
	/// Type Hash Dictionary class.
	/// </summary>
	[
	Description("Type Hash Dictionary class.")
	]
	public sealed class TypeHashDictionary : DictionaryBase
	{
		/// <summary>
		/// The type hash dictionary filename within the document folder.
		/// </summary>
		public const string TypeDictionaryFilename = "TypeDictionary";

		/// <summary>
		/// The dirty flag for the dictionary.
		/// </summary>
		[
		Description("The dirty flag for the dictionary.")
		]
		private bool dirty = false;

		/// <summary>
		/// The counter for the last used hash id.
		/// </summary>
		[
		Description("The counter for the last used hash id.")
		]
		private Hashtable hashTypeCrossReference;

		/// <summary>
		/// The counter for the last used hash id.
		/// </summary>
		[
		Description("The counter for the last used hash id.")
		]
		private int lastUsedTypeHash = 0;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public TypeHashDictionary()
		{
			hashTypeCrossReference = new Hashtable();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public TypeHashDictionary(DocumentFolder folder, StringHashDictionary stringDictionary)
		{
			hashTypeCrossReference = new Hashtable();

			DocumentFile file = null;

			try
			{
				file = folder.OpenFile(TypeDictionaryFilename);
				BinaryReader reader = new BinaryReader(file.Stream);
				int writerVersion = reader.ReadInt32();

				if (writerVersion > DottedVersion.BuildVersion(1,0,0,1))
				{
					throw new Exception("Cannot deserialize type hash dictionary, serialized version newer than current version");
				}

				int dictionaryLength = reader.ReadInt32();

				for (int i=0; i<dictionaryLength; i++)
				{
					int hash = reader.ReadInt32();

					string assemblyName;
					string name;

					if (writerVersion >= DottedVersion.BuildVersion(1,0,0,1))
					{
						int assemblyHash = reader.ReadInt32();
						assemblyName = stringDictionary[assemblyHash];
						name = reader.ReadString();

						if (name.StartsWith("$"))
						{
							name = name.Replace("$", "IxdaLio.CycadDOM.");
						}
						else
						{
							if (name.StartsWith("%"))
							{
								name = name.Replace("%", "IxdaLio.");
							}
						}
					}
					else
					{
						assemblyName = reader.ReadString();
						name = reader.ReadString();
					}

					if (!assemblyName.Contains("CycadProcess.MinProcessLibrary"))
					{
						Dictionary.Add(hash, new TypeHashDescriptor(assemblyName, name));
					}
				}

				dirty = false;
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// Adds a type descriptor to the dictionary.
		/// </summary>
		[
		Description("Adds a type descriptor to the dictionary.")
		]
		public int Add(Type type)
		{
			int typeHash = FindTypeHash(type);

			if (typeHash == -1)
			{
				typeHash = lastUsedTypeHash + 1;
				Dictionary.Add(typeHash, new TypeHashDescriptor(type));
			}

			return typeHash;
		}

		/// <summary>
		/// Determines if a type descriptor is in the dictionary.
		/// </summary>
		[
		Description("Determines if a type descriptor is in the dictionary.")
		]
		public bool Contains(int typeHash)
		{
			return Dictionary.Contains(typeHash);
		}

		/// <summary>
		/// Finds the type hash for the type in the dictionary.
		/// </summary>
		[
		Description("Finds the type hash for the type in the dictionary.")
		]
		public int FindTypeHash(Type type)
		{
			object result = hashTypeCrossReference[type];

			if (result == null)
			{
				return -1;
			}

			return (int) result;
		}

		/// <summary>
		/// Handles the ClearComplete event when the dictionary is cleared.
		/// </summary>
		[
		Description("Handles the ClearComplete event when the dictionary is cleared.")
		]
		protected override void OnClearComplete()
		{
			base.OnClearComplete();

			lastUsedTypeHash = 0;
			hashTypeCrossReference.Clear();

			dirty = true;
		}

		/// <summary>
		/// Handles the InsertComplete event when an item is added/inserted.
		/// </summary>
		[
		Description("Handles the InsertComplete event when an item is added/inserted.")
		]
		protected override void OnInsertComplete(object key, object item)
		{
			base.OnInsertComplete (key, item);

			int typeHash = (int) key;

			if (typeHash > lastUsedTypeHash)
			{
				lastUsedTypeHash = typeHash;
			}

			try
			{
				hashTypeCrossReference[((TypeHashDescriptor) item).Type] = typeHash;
				dirty = true;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Handles the RemoveComplete event when an item is removed.
		/// </summary>
		[
		Description("Handles the RemoveComplete event when an item is removed.")
		]
		protected override void OnRemoveComplete(object key, object item)
		{
			base.OnRemoveComplete (key, item);

			hashTypeCrossReference.Remove(((TypeHashDescriptor) item).Type);

			dirty = true;
		}

		/// <summary>
		/// Handles the SetComplete event when an item is changed.
		/// </summary>
		[
		Description("Handles the SetComplete event when an item is changed.")
		]
		protected override void OnSetComplete(object key, object oldItem, object newItem)
		{
			base.OnSetComplete (key, oldItem, newItem);

			int typeHash = (int) key;

			if (typeHash > lastUsedTypeHash)
			{
				lastUsedTypeHash = typeHash;
			}

			hashTypeCrossReference.Remove(((TypeHashDescriptor) oldItem).Type);
			hashTypeCrossReference[((TypeHashDescriptor) newItem).Type] = typeHash;

			dirty = true;
		}

		/// <summary>
		/// Removes a type descriptor from the dictionary.
		/// </summary>
		[
		Description("Removes a type descriptor from the dictionary.")
		]
		public void Remove(int typeHash)
		{
			Dictionary.Remove(typeHash);
		}

		public void Serialize(DocumentFolder folder, StringHashDictionary stringDictionary)
		{
			DocumentFile file = null;

			try
			{
				if (folder.ContainsFile(TypeDictionaryFilename))
				{
					folder.RemoveFile(TypeDictionaryFilename);
				}

				file = folder.CreateFile(TypeDictionaryFilename);
				folder.Flush();
				BinaryWriter writer = new BinaryWriter(file.Stream);

				writer.Write(DottedVersion.BuildVersion(1,0,0,1));
				writer.Write(this.Count);

				foreach (DictionaryEntry entry in this)
				{
					writer.Write((int) entry.Key);

					string assemblyName = ((TypeHashDescriptor) entry.Value).AssemblyName;

					int assemblyHash = stringDictionary.Add(assemblyName);
					writer.Write(assemblyHash);

					string name = ((TypeHashDescriptor) entry.Value).TypeName;

					if (name.StartsWith("IxdaLio.CycadDOM."))
					{
						name = name.Replace("IxdaLio.CycadDOM.", "$");
					}
					else
					{
						if (name.StartsWith("IxdaLio."))
						{
							name = name.Replace("IxdaLio.", "%");
						}
					}

					writer.Write(name);
				}

				dirty = false;
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// The dirty flag for the dictionary.
		/// </summary>
		[
		Description("The dirty flag for the dictionary.")
		]
		public bool Dirty
		{
			get
			{
				return dirty;
			}
		}

		/// <summary>
		/// The TypeHashDescriptor at a specified name.
		/// </summary>
		[
		Description("The TypeHashDescriptor at a specified name.")
		]
		public TypeHashDescriptor this[int typeHash]
		{
			get
			{
				return Dictionary[typeHash] as TypeHashDescriptor;
			}

			set
			{
				Dictionary[typeHash] = value;
			}
		}
	} // class TypeHashDictionary
} // Namespace
