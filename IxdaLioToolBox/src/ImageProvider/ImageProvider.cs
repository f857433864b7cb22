#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;

#endregion

namespace DorneNor.ImageProvider
{
	/// <summary>
	/// The one image dictionary of the program: images by file name, loaded once and kept.
	/// An image is read from the Images folder beside the program; a name with no file there
	/// gets a blank 16x16 placeholder, so callers never receive null.
	/// </summary>
	[Description("Image Provider class.")]
	public sealed class ImageProvider
	{
		#region Constructors

		/// <summary>
		/// Constructor; the one instance is reached through GetInstance.
		/// </summary>
		[Description("Constructor.")]
		private ImageProvider()
		{
			this.folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images");
		}
		#endregion Constructors

		#region Methods

		/// <summary>
		/// Gets the image of the given file name. The same name always returns the same image.
		/// </summary>
		[Description("Gets the image of the given file name.")]
		public Image GetImage(string name)
		{
			lock (this.images)
			{
				Image image = this.images[name] as Image;
				if (image == null)
				{
					image = Load(name);
					this.images[name] = image;
				}
				return image;
			}
		}

		/// <summary>
		/// Reads the named image file, or makes a blank placeholder when there is none.
		/// </summary>
		[Description("Reads the named image file.")]
		private Image Load(string name)
		{
			string file = Path.Combine(this.folder, name);
			if (File.Exists(file))
			{
				// Copied so that the file is not held open.
				using (Image fromFile = Image.FromFile(file))
				{
					return new Bitmap(fromFile);
				}
			}
			return new Bitmap(16, 16);
		}
		#endregion Methods

		#region Properties

		/// <summary>
		/// The one instance of the image provider.
		/// </summary>
		[Description("The one instance of the image provider.")]
		public static ImageProvider GetInstance
		{
			get
			{
				return instance;
			}
		}
		#endregion Properties

		#region Members

		/// <summary>
		/// The one instance.
		/// </summary>
		[Description("The one instance.")]
		private static readonly ImageProvider instance = new ImageProvider();

		/// <summary>
		/// The folder the image files are read from.
		/// </summary>
		[Description("The folder the image files are read from.")]
		private string folder;

		/// <summary>
		/// The images loaded so far, by name.
		/// </summary>
		[Description("The images loaded so far.")]
		private Hashtable images = new Hashtable();
		#endregion Members
	}
}
