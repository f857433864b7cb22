namespace IxdaLio
{
	using System.ComponentModel;
	using System.IO;

	/// <summary>
	/// Document Header interface. The header at the start of a DocumentStorage stream.
	/// </summary>
	[
	Description("Document Header interface.")
	]
	public interface IDocumentHeader
	{
		/// <summary>
		/// Reads the header from the stream, refusing a header it does not know.
		/// </summary>
		[
		Description("Reads the header from the stream, refusing a header it does not know.")
		]
		void ReadHeader(Stream stream);

		/// <summary>
		/// Writes the header to the stream.
		/// </summary>
		[
		Description("Writes the header to the stream.")
		]
		void WriteHeader(Stream stream);
	} // interface IDocumentHeader
} // Namespace
