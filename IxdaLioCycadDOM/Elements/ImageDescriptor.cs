namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// An image held by a picture element or an image fill, with the file it came from. The image
	/// is kept in memory, so it stays available when the file goes away, and is saved with the
	/// document.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ImageDescriptor : ICloneable, IDisposable, IInlineSerialization
	{
		#region Fields

		private Image image;
		private string fileName = string.Empty;
		private bool deserializing;

		#endregion

		#region Constructors

		/// <summary>
		/// Loads the image of the file.
		/// </summary>
		public ImageDescriptor(string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");
			this.fileName = fileName;
			// The file is read into memory so that it is not locked while the image lives.
			byte[] bytes = File.ReadAllBytes(fileName);
			this.image = FromBytes(bytes);
		}

		/// <summary>
		/// Holds the given image.
		/// </summary>
		public ImageDescriptor(Image image)
		{
			this.image = image;
		}

		/// <summary>
		/// Creates a descriptor that is about to be read from an archive.
		/// </summary>
		protected ImageDescriptor(StructuredDeserializationArchive archive)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the image.
		/// </summary>
		public Image Image
		{
			get { return this.image; }
		}

		/// <summary>
		/// Gets the file the image came from (empty when it did not come from a file).
		/// </summary>
		public string FileName
		{
			get { return this.fileName; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the image as PNG bytes (null without image).
		/// </summary>
		public byte[] ToBytes()
		{
			if (this.image == null)
				return null;
			using (MemoryStream stream = new MemoryStream())
			{
				this.image.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Creates a descriptor from bytes made by <see cref="ToBytes"/>.
		/// </summary>
		public static ImageDescriptor FromBytes(byte[] bytes, string fileName)
		{
			ImageDescriptor descriptor = new ImageDescriptor(FromBytes(bytes));
			descriptor.fileName = fileName ?? string.Empty;
			return descriptor;
		}

		private static Image FromBytes(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
				return null;
			using (MemoryStream stream = new MemoryStream(bytes))
			using (Image loaded = Image.FromStream(stream))
			{
				// A copy, so the image does not depend on the stream.
				return new Bitmap(loaded);
			}
		}

		/// <summary>
		/// Gets or sets whether the descriptor is being read.
		/// </summary>
		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		/// <summary>
		/// Writes the file name and the image (as PNG).
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.fileName);
			byte[] bytes = this.ToBytes();
			archive.Write(bytes == null ? string.Empty : Convert.ToBase64String(bytes));
		}

		/// <summary>
		/// Reads what <see cref="Serialize"/> wrote.
		/// </summary>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.fileName = archive.ReadString() ?? string.Empty;
			string data = archive.ReadString();
			this.image = string.IsNullOrEmpty(data) ? null : FromBytes(Convert.FromBase64String(data));
		}

		/// <summary>
		/// Returns a copy with its own image.
		/// </summary>
		public object Clone()
		{
			ImageDescriptor copy = new ImageDescriptor(this.image == null ? null : (Image)this.image.Clone());
			copy.fileName = this.fileName;
			return copy;
		}

		/// <summary>
		/// Releases the image.
		/// </summary>
		public void Dispose()
		{
			if (this.image != null)
			{
				this.image.Dispose();
				this.image = null;
			}
		}

		/// <summary>
		/// Gets the file name, or a description of the image.
		/// </summary>
		public override string ToString()
		{
			if (!string.IsNullOrEmpty(this.fileName))
				return Path.GetFileName(this.fileName);
			return this.image == null ? "(none)" : this.image.Width + " x " + this.image.Height;
		}

		#endregion
	}
}
