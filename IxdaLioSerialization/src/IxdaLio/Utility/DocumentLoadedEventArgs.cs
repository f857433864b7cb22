namespace IxdaLio.Utility
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// The handler of the SerializationStorage.DocumentLoaded event.
	/// </summary>
	public delegate void DocumentLoadedEventHandler(object sender, DocumentLoadedEventArgs e);

	/// <summary>
	/// Document Loaded event arguments class.
	/// </summary>
	[
	Description("Document Loaded event arguments class.")
	]
	public class DocumentLoadedEventArgs : EventArgs
	{
		/// <summary>
		/// The document that was loaded.
		/// </summary>
		[
		Description("The document that was loaded.")
		]
		private object document;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public DocumentLoadedEventArgs(object document)
		{
			this.document = document;
		}

		/// <summary>
		/// The document that was loaded.
		/// </summary>
		[
		Description("The document that was loaded.")
		]
		public object Document
		{
			get
			{
				return this.document;
			}
		}
	} // class DocumentLoadedEventArgs
} // Namespace
