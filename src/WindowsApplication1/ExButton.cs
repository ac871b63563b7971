/*
 * Extends a button with fixed grid coordinates and an optional Chip whose face is shown as the
 * button text.
 */
using System.Windows.Forms;
using WindowsApplication1.Code;

namespace WindowsApplication1
{
    class ExButton : Button
    {
        private int x;
        private int y;
        private Chip chip;

        /// <summary>
        /// The coordinates have no setters, so they stay fixed after construction.
        /// </summary>
        public ExButton(int x ,int y)
        {
            this.x = x;
            this.y = y;
            chip = null;
        }

        public int X
        {
            get { return this.x; }
        }
        public int Y
        {
            get { return this.y; }
        }

        public Chip Chip
        {
            get { return chip; }
            // The value must not be null, because its Face is read straight away to update the
            // text.
            set { 
                chip = value;
                this.Text = value.Face;
            }
        }

    }
}
