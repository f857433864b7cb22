namespace IxdaLio
{
	using System.ComponentModel;
	using System.IO;

	using IxdaLio.Serialization.FileSystem;

	/// <summary>
	/// Document File class. An open file of a DocumentStorage, read and written through its stream.
	/// </summary>
	[
	Description("Document File class.")
	]
	public class DocumentFile
	{
		/// <summary>
		/// The entry of the file.
		/// </summary>
		[
		Description("The entry of the file.")
		]
		private DirectoryEntry entry;

		/// <summary>
		/// The stream of the file's data.
		/// </summary>
		[
		Description("The stream of the file's data.")
		]
		private BlockStream stream;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal DocumentFile(DirectoryEntry entry)
		{
			this.entry = entry;
			this.stream = entry.OpenStream();
		}

		/// <summary>
		/// Closes the file, keeping its length in its folder.
		/// </summary>
		[
		Description("Closes the file, keeping its length in its folder.")
		]
		public void Close()
		{
			this.stream.Flush();
			this.entry.Length = this.stream.Length;
		}

		/// <summary>
		/// The stream of the file's data, positioned at its start when the file is opened.
		/// </summary>
		[
		Description("The stream of the file's data.")
		]
		public Stream Stream
		{
			get
			{
				return this.stream;
			}
		}
	} // class DocumentFile
} // Namespace
