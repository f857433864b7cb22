namespace IxdaLio
{
	using System.ComponentModel;

	/// <summary>
	/// Document Data Schema enumeration. How the data after the document header is laid out.
	/// </summary>
	[
	Description("Document Data Schema enumeration.")
	]
	public enum DocumentDataSchema
	{
		/// <summary>
		/// No schema given.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Folders and files in blocks (DocumentStorage) holding objects (SerializationStorage).
		/// </summary>
		BlockAllocation = 1
	} // enum DocumentDataSchema
} // Namespace
