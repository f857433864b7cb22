namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.IO;
	using IxdaLio.Serialization;
	using IxdaLio.Utility;

	#endregion

	public partial class Document
	{
		#region Constants

		/// <summary>
		/// The file type written into the XML header of a document file.
		/// </summary>
		public const string FileTypeName = "CycadDocument";

		/// <summary>
		/// The name of the file in the root folder of the storage that holds the document object.
		/// </summary>
		private const string DocumentFileName = "Document";

		#endregion

		#region Saving

		/// <summary>
		/// Saves the document to the file (created or overwritten): an XML header, then the
		/// block storage with the document, its pages, layers and elements as objects. The
		/// document counts as unchanged afterwards.
		/// </summary>
		public void Save(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
			{
				this.Save(stream);
			}
			this.fileName = fileName;
		}

		/// <summary>
		/// Saves the document into the stream (which must be readable, writable and seekable).
		/// </summary>
		public void Save(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			XmlDocumentHeader header = CreateHeader();
			DocumentStorage storage = new DocumentStorage(stream, header, true);
			try
			{
				SerializationStorage serialization = new SerializationStorage(storage);
				DocumentFolder root = storage.GetRootFolder();
				DocumentFile file = root.CreateFile(DocumentFileName);
				try
				{
					serialization.SaveObject(file.Stream, this);
				}
				finally
				{
					file.Close();
				}
				root.Flush();
			}
			finally
			{
				storage.Close();
			}
			this.isDirty = false;
		}

		#endregion

		#region Opening

		/// <summary>
		/// Opens a document saved with <see cref="Save(string)"/>. Its elements join it again
		/// (with their connections) and <see cref="DocumentLoaded"/> is raised.
		/// </summary>
		public static Document Open(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");
			Document document;
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
			{
				document = Open(stream);
			}
			document.fileName = fileName;
			return document;
		}

		/// <summary>
		/// Opens a document saved with <see cref="Save(Stream)"/>.
		/// </summary>
		public static Document Open(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			XmlDocumentHeader header = new XmlDocumentHeader();
			DocumentStorage storage = new DocumentStorage(stream, header, false);
			Document document;
			SerializationStorage serialization;
			try
			{
				if (header.FileType != FileTypeName)
					throw new InvalidDataException("The file is not a document file (type \"" + header.FileType + "\").");
				serialization = new SerializationStorage(storage);
				DocumentFolder root = storage.GetRootFolder();
				if (!root.ContainsFile(DocumentFileName))
					throw new InvalidDataException("The file holds no document.");
				DocumentFile file = root.OpenFile(DocumentFileName);
				try
				{
					document = serialization.LoadObject(file.Stream) as Document;
				}
				finally
				{
					file.Close();
				}
			}
			finally
			{
				storage.Close();
			}
			if (document == null)
				throw new InvalidDataException("The file holds no document.");
			serialization.RaiseDocumentLoaded(document);
			document.isDirty = false;
			document.OnDocumentLoaded(new DocumentLoadedEventArgs(document));
			return document;
		}

		private static XmlDocumentHeader CreateHeader()
		{
			XmlDocumentHeader header = new XmlDocumentHeader();
			header.FileType = FileTypeName;
			header.DataSchema = DocumentDataSchema.BlockAllocation;
			header.SchemaVersion = DottedVersion.BuildVersion(1, 0, 0, 0);
			return header;
		}

		#endregion
	}
}
