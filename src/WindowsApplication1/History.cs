/*
 * Pairs a text string with a floor number in two public, writable fields.
 */
namespace WindowsApplication1
{
    public class History
    {
        public string text;
        public int floor;
        public History(string text, int floor)
        {
            this.text = text;
            this.floor = floor;
        }
    }
}
