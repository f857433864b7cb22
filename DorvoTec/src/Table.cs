/*
 * Keeps a grid of strings as a list of Row objects, one per row, plus cached row and column counts
 * that every edit method updates alongside the list. The two-argument indexer takes the column
 * first and the row second. Serialize writes a version, the row count, the column count and then
 * each cell row by row, and Deserialize reads them back in that same order to build new rows.
 * Clone creates an instance of the runtime type and fills it with new rows holding the same cell
 * strings.
 */
using System;
using System.Collections;
using System.ComponentModel;

using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// Summary description for Table.
    /// </summary>
    public class Table : ICloneable, IInlineSerialization
    {
        /// <summary>
        /// Each element is a Row holding one string per column, and every method that reads a cell
        /// casts the element back to Row.
        /// </summary>
        ArrayList RowCollection = new ArrayList();

        /// <summary>
        /// Kept equal to each row's length by InsertColumn and RemoveColumn, and the cell loops use
        /// it rather than asking the rows.
        /// </summary>
        private int numCol;
        private int numRow;

        public Table()
        {
            numRow = 0;
            numCol = 0;
        }

        /// <param name="numCol">Number of columns</param>
        /// <param name="numRow">Number of rows</param>
        public Table( int numCol, int numRow )
        {
            this.numRow = numRow;
            this.numCol = numCol;
            // Every cell starts as an empty string, so new Table(3, 2) gives two rows of three
            // empty strings each.
            for( int i = 0; i < this.numRow; i++ )
            {
                Row row = new Row( this.numCol );
                for( int j = 0; j < this.numCol; j++ )
                {
                    row.Add( "" );
                }
                RowCollection.Add( row );
            }
        }

        /// <summary>
        /// Number of rows
        /// </summary>
        public int NumberOfRows
        {
            get
            {
                return numRow;
            }
        }

        /// <summary>
        /// Number of columns
        /// </summary>
        public int NumberOfColumns
        {
            get
            {
                return numCol;
            }
        }

        /// <summary>
        /// Matrix indexer
        /// </summary>
        public string this[int indexColumn, int indexRow]
        {
            get
            {
                // An out-of-range row or column returns null instead of throwing. The row is
                // checked against the list's count and the column against numCol, so on a 3-column
                // table [3, 0] returns null.
                if( indexRow >= 0 && indexRow < RowCollection.Count )
                {
                    if( indexColumn >= 0 && indexColumn < numCol )
                        return ( ( Row )RowCollection[indexRow] )[indexColumn];
                    else
                        return null;
                }
                else
                    return null;
            }
            set
            {
                // The cell is assigned only when the new string differs from the stored one.
                if( ( ( Row )RowCollection[indexRow] )[indexColumn] != value )
                {
                    ( ( Row )RowCollection[indexRow] )[indexColumn] = value;
                }

            }
        }

        /// <summary>
        /// Add a new row to the end of the table
        /// </summary>
        public void AddRow( Row row )
        {
            RowCollection.Add( row );
            // numRow must rise with each append so that Serialize, Clone and the column methods
            // loop over the new row.
            numRow++;
        }

        /// <summary>
        /// Add a new empty row to the end of the table
        /// </summary>
        public void AddRow()
        {
            Row row = new Row( numCol );
            for( int i = 0; i < numCol; i++ )
            {
                row.Add( "" );
            }
            RowCollection.Add( row );
            numRow++;
        }

        /// <summary>
        /// Insert a new empty row at specified index
        /// </summary>
        public void InsertRow( int index )
        {
            Row row = new Row( numCol );
            for( int i = 0; i < numCol; i++ )
            {
                row.Add( "" );
            }
            InsertRow( index, row );
        }

        /// <summary>
        /// Insert row at specified index
        /// </summary>
        public void InsertRow( int index, Row row )
        {
            // ArrayList.Insert shifts the rows at and after index down by one, and an index equal
            // to the row count appends.
            RowCollection.Insert( index, row );
            numRow++;
        }

        /// <summary>
        /// Remove a row
        /// </summary>
        public void RemoveRow( int index )
        {
            // ArrayList.RemoveAt throws on an invalid index before numRow is decremented, so the
            // count stays equal to the list size.
            RowCollection.RemoveAt( index );
            numRow--;
        }

        /// <summary>
        /// Insert a new empty column at specified index
        /// </summary>
        public void InsertColumn( int index )
        {
            InsertColumn( index, "" );
        }

        /// <summary>
        /// Insert column at specified index
        /// </summary>
        public void InsertColumn( int index, string str )
        {
            // The same index is used in every row. For example, inserting at 1 in a 3-column table
            // moves old columns 1 and 2 to positions 2 and 3.
            for( int i = 0; i < numRow; i++ )
            {
                ( ( Row )RowCollection[i] ).Insert( index, str );
            }
            numCol++;
        }

        /// <summary>
        /// Remove a column
        /// </summary>
        public void RemoveColumn( int index )
        {
            // Every row loses the cell at index, keeping all rows numCol long after the decrement.
            for( int i = 0; i < numRow; i++ )
            {
                ( ( Row )RowCollection[i] ).RemoveAt( index );
            }
            numCol--;
        }

        // ****************************
        // Serialization
        // ****************************

        [Description( "The deserializing flag for deserialization." )]
        private bool deserializing = false;

        [Description( "The deserializing flag for the object." )]
        public bool Deserializing
        {
            get
            {
                return deserializing;
            }
            set
            {
                deserializing = value;
            }
        }

        [Description( "Constructor." )]
        public Table( StructuredDeserializationArchive archive )
        {
        }

        [Description( "Serializes the object's dirty parts using the given archive." )]
        public virtual void Serialize( StructuredSerializationArchive archive )
        {
            // write a version
            archive.WriteVersion( 2, 0, 0, 0 );

            // The counts come before the cells so Deserialize knows how many strings to read. A
            // 2-row, 3-column table writes 2, 3, then row 0's three cells followed by row 1's
            // three cells.
            archive.Write( numRow );
            archive.Write( numCol );
            for( int i = 0; i < numRow; i++ )
            {
                for( int j = 0; j < numCol; j++ )
                {
                    archive.Write( this[j, i] );
                }
            }
        }

        [Description( "Deserializes the requested parts." )]
        public virtual void Deserialize( StructuredDeserializationArchive archive )
        {
            // read a version
            archive.ReadVersion( 2, 0, 0, 0 );

            // read parameters
            numRow = archive.ReadInt32();
            // The reads must follow Serialize's order: row count, then column count, then the
            // cells row by row.
            numCol = archive.ReadInt32();
            for( int i = 0; i < numRow; i++ )
            {
                // Each row is filled with numCol strings read in turn and then appended to
                // RowCollection.
                Row row = new Row();
                for( int j = 0; j < numCol; j++ )
                {
                    row.Add( archive.ReadString() );
                }
                RowCollection.Add( row );
            }
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on the runtime type.
        /// The rows are rebuilt as new Row objects, so inserting or removing cells in the clone
        /// leaves this table's rows unchanged.
        /// </summary>
        public virtual object Clone()
        {
            // Create a new instance of column
            Table newObj = Activator.CreateInstance( this.GetType() ) as Table;

            newObj.numRow = this.numRow;
            newObj.numCol = this.numCol;
            for( int i = 0; i < numRow; i++ )
            {
                Row row = new Row();
                for( int j = 0; j < numCol; j++ )
                {
                    // Reading through the indexer with the column first keeps each cell at the
                    // same position in the copy.
                    row.Add( this[j, i] );
                }

                newObj.RowCollection.Add( row );
            }

            return newObj;
        }
    }
}
