namespace IxdaLio
{
	using System.ComponentModel;

	using IxdaLio.Serialization.FileSystem;

	/// <summary>
	/// Document Folder class. A folder of a DocumentStorage, holding files and folders by name.
	/// </summary>
	[
	Description("Document Folder class.")
	]
	public class DocumentFolder
	{
		/// <summary>
		/// The entry of the folder.
		/// </summary>
		[
		Description("The entry of the folder.")
		]
		private DirectoryEntry entry;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal DocumentFolder(DirectoryEntry entry)
		{
			this.entry = entry;
		}

		/// <summary>
		/// Closes the folder, writing its entries if they changed.
		/// </summary>
		[
		Description("Closes the folder, writing its entries if they changed.")
		]
		public void Close()
		{
			this.Flush();
		}

		/// <summary>
		/// Determines if the folder holds a file of the given name.
		/// </summary>
		[
		Description("Determines if the folder holds a file of the given name.")
		]
		public bool ContainsFile(string name)
		{
			return this.entry.Find(name, false) != null;
		}

		/// <summary>
		/// Determines if the folder holds a folder of the given name.
		/// </summary>
		[
		Description("Determines if the folder holds a folder of the given name.")
		]
		public bool ContainsFolder(string name)
		{
			return this.entry.Find(name, true) != null;
		}

		/// <summary>
		/// Creates an empty file in the folder and opens it.
		/// </summary>
		[
		Description("Creates an empty file in the folder and opens it.")
		]
		public DocumentFile CreateFile(string name)
		{
			return new DocumentFile(this.entry.Create(name, false));
		}

		/// <summary>
		/// Creates an empty folder in the folder and opens it.
		/// </summary>
		[
		Description("Creates an empty folder in the folder and opens it.")
		]
		public DocumentFolder CreateFolder(string name)
		{
			return new DocumentFolder(this.entry.Create(name, true));
		}

		/// <summary>
		/// Writes the entries of the folder if they changed.
		/// </summary>
		[
		Description("Writes the entries of the folder if they changed.")
		]
		public void Flush()
		{
			this.entry.Save(false);
		}

		/// <summary>
		/// Opens a file of the folder.
		/// </summary>
		[
		Description("Opens a file of the folder.")
		]
		public DocumentFile OpenFile(string name)
		{
			return new DocumentFile(this.entry.Get(name, false));
		}

		/// <summary>
		/// Opens a folder of the folder.
		/// </summary>
		[
		Description("Opens a folder of the folder.")
		]
		public DocumentFolder OpenFolder(string name)
		{
			return new DocumentFolder(this.entry.Get(name, true));
		}

		/// <summary>
		/// Removes a file from the folder.
		/// </summary>
		[
		Description("Removes a file from the folder.")
		]
		public void RemoveFile(string name)
		{
			this.entry.RemoveFile(name);
		}

		/// <summary>
		/// The path of the folder in the storage ("/" for the root folder).
		/// </summary>
		[
		Description("The path of the folder in the storage.")
		]
		public string Path
		{
			get
			{
				return this.entry.Path;
			}
		}
	} // class DocumentFolder
} // Namespace
