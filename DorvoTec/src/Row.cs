using System.Collections.Generic;

namespace DorvoTec
{
    /// <summary>
    /// The cell texts of one table row, left to right.
    /// </summary>
    public class Row : List<string>
    {
        public Row()
        {
        }

        /// <param name="numCol">Number of columns the row is made for</param>
        public Row( int numCol )
            : base( numCol )
        {
        }
    }
}
