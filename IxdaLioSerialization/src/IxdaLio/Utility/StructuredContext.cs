namespace IxdaLio.Utility
{
	using System.ComponentModel;

	using IxdaLio.Serialization;

	/// <summary>
	/// Structured Context class. What an archive knows of the storage it writes to or reads from.
	/// </summary>
	[
	Description("Structured Context class.")
	]
	public abstract class StructuredContext
	{
		/// <summary>
		/// The file the archive works on (null for inline objects).
		/// </summary>
		[
		Description("The file the archive works on (null for inline objects).")
		]
		private DocumentFile file;

		/// <summary>
		/// The serialization method of the object the archive works on.
		/// </summary>
		[
		Description("The serialization method of the object the archive works on.")
		]
		private SerializationMethod serializationMethod;

		/// <summary>
		/// The serialization storage.
		/// </summary>
		[
		Description("The serialization storage.")
		]
		private SerializationStorage storage;

		/// <summary>
		/// The string dictionary of the storage.
		/// </summary>
		[
		Description("The string dictionary of the storage.")
		]
		private StringHashDictionary stringDictionary;

		/// <summary>
		/// The type dictionary of the storage.
		/// </summary>
		[
		Description("The type dictionary of the storage.")
		]
		private TypeHashDictionary typeDictionary;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		protected StructuredContext(SerializationStorage storage, DocumentFile file, TypeHashDictionary typeDictionary, StringHashDictionary stringDictionary, SerializationMethod serializationMethod)
		{
			this.storage = storage;
			this.file = file;
			this.typeDictionary = typeDictionary;
			this.stringDictionary = stringDictionary;
			this.serializationMethod = serializationMethod;
		}

		/// <summary>
		/// The file the archive works on (null for inline objects).
		/// </summary>
		[
		Description("The file the archive works on (null for inline objects).")
		]
		public DocumentFile File
		{
			get
			{
				return this.file;
			}
		}

		/// <summary>
		/// The serialization method of the object the archive works on.
		/// </summary>
		[
		Description("The serialization method of the object the archive works on.")
		]
		public SerializationMethod SerializationMethod
		{
			get
			{
				return this.serializationMethod;
			}
		}

		/// <summary>
		/// The serialization storage.
		/// </summary>
		[
		Description("The serialization storage.")
		]
		public SerializationStorage Storage
		{
			get
			{
				return this.storage;
			}
		}

		/// <summary>
		/// The string dictionary of the storage.
		/// </summary>
		[
		Description("The string dictionary of the storage.")
		]
		public StringHashDictionary StringDictionary
		{
			get
			{
				return this.stringDictionary;
			}
		}

		/// <summary>
		/// The type dictionary of the storage.
		/// </summary>
		[
		Description("The type dictionary of the storage.")
		]
		public TypeHashDictionary TypeDictionary
		{
			get
			{
				return this.typeDictionary;
			}
		}
	} // class StructuredContext
} // Namespace
