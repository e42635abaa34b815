/*
 * Holds the start index and length of one line within a text buffer, set through the constructor
 * or the setters.
 */
namespace App.Recording
{
    public class LineSpan
    {
        private int start;
        private int length;

        public LineSpan( int start, int length )
        {
            SetStart( start );
            SetLength( length );
        }

        public int Start => start;

        public void SetStart( int value ) => start = value;

        public int Length => length;

        public void SetLength( int value ) => length = value;
    }
}
