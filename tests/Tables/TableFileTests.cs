using System.IO;
using DorvoTec;
using Xunit;

namespace CycadProcess.Tests.Tables
{
	[Collection("Tables")]
	public class TableFileTests
	{
		/// <summary>
		/// A saved table opens with its cells and its row layout (the narrow second row included),
		/// so a row inserted afterwards grows it as it would have before.
		/// </summary>
		[Fact]
		public void TableKeepsItsCellsAndRowLayoutThroughSaveAndReopen()
		{
			using (TablePage sheet = new TablePage())
			{
				TableElement table = sheet.Place<TableElement>("Table Element");
				table[1, 1] = "P-101";
				string file = Path.GetTempFileName();
				try
				{
					sheet.Document.Save(file);
					TableElement again = (TableElement)IxdaLio.CycadDOM.Document.Open(file).Pages[0].Elements[0];

					Assert.Equal("P-101", again[1, 1]);
					Assert.Equal(TablePage.Mm(table.RowHeight1), TablePage.Mm(again.RowHeight1), 6);
					table.InsertRow(1);
					again.InsertRow(1);
					Assert.Equal(TablePage.Mm(table.BoundingRectangle.Height), TablePage.Mm(again.BoundingRectangle.Height), 6);
				}
				finally
				{
					File.Delete(file);
				}
			}
		}
	}
}
