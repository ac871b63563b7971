/*
 * Plain record of a begin–end range and four RGB triplets (c1, c2, s, t), each set to a fixed
 * default.
 */
namespace WindowsApplication2
{
    public class colorInfo
    {
        public int begin;
        public int end;
        public int c1r;
        public int c1g;
        public int c1b;
        public int c2r;
        public int c2g;
        public int c2b;
        public int sr;
        public int sg;
        public int sb;
        public int tr;
        public int tg;
        public int tb;

        public colorInfo()
        {
            begin = 1;
            end = 99;
            c1r = 159;
            c1g = 239;
            c1b = 175;
            c2r = 127;
            c2g = 223;
            c2b = 159;
            // By default, s is white (255,255,255) and t is black (0,0,0).
            sr = 255;
            sg = 255;
            sb = 255;
            tr = 0;
            tg = 0;
            tb = 0;
        }

        public override string ToString()
        {
            // The leading empty string makes the ints join as text rather than add, so the
            // defaults give "1-99".
            return "" + begin + "-" + end;
        }
    }
}
