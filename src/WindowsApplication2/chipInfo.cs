/*
 * Plain settings record for one chip. The constructor sets the defaults: a large rock shown as ＠
 * on floors 1 to 99, with Force off.
 */
using WindowsApplication1.Code;

namespace WindowsApplication2
{
    public class chipInfo
    {
        public string Face;
        public string Intro;
        public ChipRole Role;
        public int BeginFloor;
        public int EndFloor;
        public bool Force;
        public int Per1;
        public int Per2;
        public int FPX, FPY;

        public chipInfo()
        {
            Face = "＠";
            Intro = "大きな岩";
            Role = ChipRole.Rock;
            BeginFloor = 1;
            EndFloor = 99;
            Force = false;
            Per1 = 7000;
            Per2 = 40000;
            FPX = 0;
            FPY = 0;
        }
        
        public override string ToString()
        {
            // Wraps Face in braces, so a default chip shows as {＠}.
            return "{" + Face + "}";
        }
    }
}
