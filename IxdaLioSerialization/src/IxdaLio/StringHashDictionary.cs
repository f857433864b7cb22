namespace IxdaLio
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.IO;

	using IxdaLio.Serialization;

	/// <summary>
	/// String Hash Dictionary class. Numbers strings (such as assembly names) so that a storage
	/// keeps each of them once.
	/// </summary>
	[
	Description("String Hash Dictionary class.")
	]
	public sealed class StringHashDictionary : DictionaryBase
	{
		/// <summary>
		/// The string hash dictionary filename within the document folder.
		/// </summary>
		public const string StringDictionaryFilename = "StringDictionary";

		/// <summary>
		/// The dirty flag for the dictionary.
		/// </summary>
		[
		Description("The dirty flag for the dictionary.")
		]
		private bool dirty = false;

		/// <summary>
		/// The hashes by string.
		/// </summary>
		[
		Description("The hashes by string.")
		]
		private Hashtable hashStringCrossReference = new Hashtable();

		/// <summary>
		/// The last used hash.
		/// </summary>
		[
		Description("The last used hash.")
		]
		private int lastUsedHash = 0;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public StringHashDictionary()
		{
		}

		/// <summary>
		/// Constructor. Reads the dictionary from the folder.
		/// </summary>
		[
		Description("Constructor. Reads the dictionary from the folder.")
		]
		public StringHashDictionary(DocumentFolder folder)
		{
			DocumentFile file = null;

			try
			{
				file = folder.OpenFile(StringDictionaryFilename);
				BinaryReader reader = new BinaryReader(file.Stream);
				int writerVersion = reader.ReadInt32();

				if (writerVersion > DottedVersion.BuildVersion(1,0,0,0))
				{
					throw new Exception("Cannot deserialize string hash dictionary, serialized version newer than current version");
				}

				int dictionaryLength = reader.ReadInt32();

				for (int i=0; i<dictionaryLength; i++)
				{
					int hash = reader.ReadInt32();
					Dictionary.Add(hash, reader.ReadString());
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
		/// Adds a string to the dictionary, or finds it there, and returns its hash.
		/// </summary>
		[
		Description("Adds a string to the dictionary, or finds it there, and returns its hash.")
		]
		public int Add(string value)
		{
			object result = hashStringCrossReference[value];

			if (result != null)
			{
				return (int) result;
			}

			int hash = lastUsedHash + 1;
			Dictionary.Add(hash, value);

			return hash;
		}

		/// <summary>
		/// Handles the InsertComplete event when an item is added.
		/// </summary>
		[
		Description("Handles the InsertComplete event when an item is added.")
		]
		protected override void OnInsertComplete(object key, object item)
		{
			base.OnInsertComplete(key, item);

			int hash = (int) key;

			if (hash > lastUsedHash)
			{
				lastUsedHash = hash;
			}

			hashStringCrossReference[item] = hash;
			dirty = true;
		}

		/// <summary>
		/// Writes the dictionary to the folder, replacing the one it holds.
		/// </summary>
		[
		Description("Writes the dictionary to the folder, replacing the one it holds.")
		]
		public void Serialize(DocumentFolder folder)
		{
			DocumentFile file = null;

			try
			{
				if (folder.ContainsFile(StringDictionaryFilename))
				{
					folder.RemoveFile(StringDictionaryFilename);
				}

				file = folder.CreateFile(StringDictionaryFilename);
				folder.Flush();
				BinaryWriter writer = new BinaryWriter(file.Stream);

				writer.Write(DottedVersion.BuildVersion(1,0,0,0));
				writer.Write(this.Count);

				foreach (DictionaryEntry entry in this)
				{
					writer.Write((int) entry.Key);
					writer.Write((string) entry.Value);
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
		/// The string of a hash.
		/// </summary>
		[
		Description("The string of a hash.")
		]
		public string this[int hash]
		{
			get
			{
				return Dictionary[hash] as string;
			}
		}
	} // class StringHashDictionary
} // Namespace
