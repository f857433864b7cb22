namespace DorvoTec
{
    /// <summary>
    /// One straight segment of a stream's route, as the stream records it while drawing: its
    /// index along the route, its length, whether it runs horizontally or vertically, and the way
    /// it points (the arrowheads are drawn from this).
    /// </summary>
    public class LinePoints
    {
        private int index;
        private double length;
        private eRoutingDirection direction;
        private eRoutingCompass compass;

        public LinePoints(int index, double length, eRoutingDirection direction, eRoutingCompass compass)
        {
            this.index = index;
            this.length = length;
            this.direction = direction;
            this.compass = compass;
        }

        /// <summary>
        /// The segment length in mm.
        /// </summary>
        public double Length
        {
            get { return length; }
        }

        public eRoutingDirection Direction
        {
            get { return direction; }
        }

        public eRoutingCompass Compass
        {
            get { return compass; }
        }
    }
}
