/*
 * Contract for a document that exposes only a read-only name.
 */
using System.ComponentModel;
namespace IxdaLio.EditorBase.DocumentManager
{
    [Description("Document interface")]
	public interface IDocument
	{
		[Description("The name for the document")]
        string DocumentName
		{
			get;
		}
	}
}
