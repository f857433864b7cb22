namespace IxdaLio.Serialization.FileSystem
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.IO;

	/// <summary>
	/// Directory Entry class. A file or folder of the file system. A folder's chain holds its
	/// entries: their count, then name, folder flag, first block ID and length of each.
	/// </summary>
	[
	Description("Directory Entry class.")
	]
	internal class DirectoryEntry
	{
		/// <summary>
		/// The entries of the folder (null until they are read).
		/// </summary>
		[
		Description("The entries of the folder (null until they are read).")
		]
		private ArrayList children;

		/// <summary>
		/// The dirty flag: the folder's entries changed since they were written.
		/// </summary>
		[
		Description("The dirty flag: the folder's entries changed since they were written.")
		]
		private bool dirty;

		/// <summary>
		/// The file system that holds the entry.
		/// </summary>
		[
		Description("The file system that holds the entry.")
		]
		private FileSystem fileSystem;

		/// <summary>
		/// The first block of the entry's chain.
		/// </summary>
		[
		Description("The first block of the entry's chain.")
		]
		private int firstBlockId;

		/// <summary>
		/// The folder flag.
		/// </summary>
		[
		Description("The folder flag.")
		]
		private bool isFolder;

		/// <summary>
		/// The length of a file's data.
		/// </summary>
		[
		Description("The length of a file's data.")
		]
		private long length;

		/// <summary>
		/// The name of the entry.
		/// </summary>
		[
		Description("The name of the entry.")
		]
		private string name;

		/// <summary>
		/// The folder that holds the entry (null for the root folder).
		/// </summary>
		[
		Description("The folder that holds the entry (null for the root folder).")
		]
		private DirectoryEntry parent;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		internal DirectoryEntry(FileSystem fileSystem, DirectoryEntry parent, string name, bool isFolder, int firstBlockId, long length)
		{
			this.fileSystem = fileSystem;
			this.parent = parent;
			this.name = name;
			this.isFolder = isFolder;
			this.firstBlockId = firstBlockId;
			this.length = length;
		}

		/// <summary>
		/// Creates a file or folder in this folder, with one block; a new folder has no entries.
		/// </summary>
		[
		Description("Creates a file or folder in this folder.")
		]
		internal DirectoryEntry Create(string name, bool folder)
		{
			if (this.Find(name, true) != null || this.Find(name, false) != null)
			{
				throw new IOException(name + " already exists in " + this.Path);
			}

			DirectoryEntry entry = new DirectoryEntry(this.fileSystem, this, name, folder, this.fileSystem.AllocateBlock().BlockId, 0);

			if (folder)
			{
				entry.SaveEmpty();
			}

			this.Children.Add(entry);
			this.dirty = true;

			return entry;
		}

		/// <summary>
		/// Creates the root folder of a new file system, with no entries.
		/// </summary>
		[
		Description("Creates the root folder of a new file system, with no entries.")
		]
		internal static DirectoryEntry CreateRoot(FileSystem fileSystem)
		{
			DirectoryEntry root = new DirectoryEntry(fileSystem, null, "", true, fileSystem.AllocateBlock().BlockId, 0);

			root.SaveEmpty();

			return root;
		}

		/// <summary>
		/// Finds a file or folder of this folder by name (null if absent).
		/// </summary>
		[
		Description("Finds a file or folder of this folder by name (null if absent).")
		]
		internal DirectoryEntry Find(string name, bool folder)
		{
			foreach (DirectoryEntry entry in this.Children)
			{
				if (entry.isFolder == folder && entry.name == name)
				{
					return entry;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds a file or folder that must exist.
		/// </summary>
		[
		Description("Finds a file or folder that must exist.")
		]
		internal DirectoryEntry Get(string name, bool folder)
		{
			DirectoryEntry entry = this.Find(name, folder);

			if (entry == null)
			{
				throw new FileNotFoundException((folder ? "Folder " : "File ") + name + " not found in " + this.Path);
			}

			return entry;
		}

		/// <summary>
		/// Opens the data of the entry as a stream.
		/// </summary>
		[
		Description("Opens the data of the entry as a stream.")
		]
		internal BlockStream OpenStream()
		{
			return new BlockStream(this.fileSystem, this.firstBlockId, this.isFolder ? -1 : this.length);
		}

		/// <summary>
		/// Removes a file of this folder and frees its blocks.
		/// </summary>
		[
		Description("Removes a file of this folder and frees its blocks.")
		]
		internal void RemoveFile(string name)
		{
			DirectoryEntry entry = this.Get(name, false);

			this.fileSystem.FreeChain(entry.firstBlockId);
			this.Children.Remove(entry);
			this.dirty = true;
		}

		/// <summary>
		/// Writes the entries of this folder when they changed, and with recursive those of every
		/// folder below that was read.
		/// </summary>
		[
		Description("Writes the entries of this folder when they changed.")
		]
		internal void Save(bool recursive)
		{
			if (this.children == null)
			{
				return;
			}

			if (this.dirty)
			{
				BlockStream stream = this.OpenStream();
				BinaryWriter writer = new BinaryWriter(stream);

				writer.Write(this.children.Count);

				foreach (DirectoryEntry entry in this.children)
				{
					writer.Write(entry.name);
					writer.Write(entry.isFolder);
					writer.Write(entry.firstBlockId);
					writer.Write(entry.length);
				}

				writer.Flush();
				this.dirty = false;
			}

			if (recursive)
			{
				foreach (DirectoryEntry entry in this.children)
				{
					entry.Save(true);
				}
			}
		}

		/// <summary>
		/// Writes a new folder with no entries.
		/// </summary>
		[
		Description("Writes a new folder with no entries.")
		]
		private void SaveEmpty()
		{
			this.children = new ArrayList();
			this.dirty = true;
			this.Save(false);
		}

		/// <summary>
		/// The entries of the folder, read from its chain on first use.
		/// </summary>
		[
		Description("The entries of the folder, read from its chain on first use.")
		]
		private ArrayList Children
		{
			get
			{
				if (this.children == null)
				{
					BinaryReader reader = new BinaryReader(this.OpenStream());
					int count = reader.ReadInt32();

					this.children = new ArrayList(count);

					for (int i = 0; i < count; i++)
					{
						string name = reader.ReadString();
						bool folder = reader.ReadBoolean();
						int firstBlockId = reader.ReadInt32();
						long length = reader.ReadInt64();

						this.children.Add(new DirectoryEntry(this.fileSystem, this, name, folder, firstBlockId, length));
					}
				}

				return this.children;
			}
		}

		/// <summary>
		/// The length of a file's data; setting it marks the folder that holds the file dirty.
		/// </summary>
		[
		Description("The length of a file's data.")
		]
		internal long Length
		{
			get
			{
				return this.length;
			}
			set
			{
				if (this.length != value)
				{
					this.length = value;
					this.parent.dirty = true;
				}
			}
		}

		/// <summary>
		/// The path of the entry from the root folder ("/" for the root folder).
		/// </summary>
		[
		Description("The path of the entry from the root folder.")
		]
		internal string Path
		{
			get
			{
				if (this.parent == null)
				{
					return "/";
				}

				return this.parent.Path.TrimEnd('/') + "/" + this.name;
			}
		}
	} // class DirectoryEntry
} // Namespace
