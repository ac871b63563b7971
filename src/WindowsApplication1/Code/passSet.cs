/*
 * Scores one candidate step of a map object toward the player, using integers where a straight
 * step costs 10000 and a diagonal step costs 14142. The constructor applies the step to a copy of
 * the position and measures what distance remains to the player. It measures diagonally for Star
 * and Cross and by straight steps for any other role, then adds the step's own cost to the cost
 * passed in. getCost combines the remaining distance with that accumulated cost. changeValueBack
 * undoes exactly the offset that changeValue applies for the same PASS.
 */
namespace WindowsApplication1.Code
{
    /// <summary>
    /// ルートをパスでのみ解析して移動時間を算出します
    /// </summary>
    public class passSet
    {
        public const int cost_p = 10000;
        public const int cost_x = 14142;
        private PASS to;
        /// <summary>
        /// PosX and PosY keep the position before the step, because they are stored before
        /// changeValue moves the local copies.
        /// </summary>
        private int posx;
        private int posy;
        private int cp;
        private int cx;
        /// <summary>
        /// A small amount subtracted in getCost for roles that are not Star or Cross; it is always
        /// the smaller of the two remaining axis distances.
        /// </summary>
        private int d;
        private int cost;
        public PASS To {
            get {
                return this.to;
            }
        }
        public int PosX {
            get {
                return this.posx;
            }
        }
        public int PosY {
            get {
                return this.posy;
            }
        }
        public int Cost {
            get {
                return this.cost;
            }
        }
        /// <summary>
        /// CHIP から経路一個を算出します
        /// </summary>
        /// <param name="posx">現在のX位置</param>
        /// <param name="posy">現在のY位置</param>
        /// <param name="youx">プレイヤーのX位置</param>
        /// <param name="youy">プレイヤーのY位置</param>
        public passSet(PASS to, int posx, int posy, int youx, int youy, int cost, ChipRole role)
        {
            this.to = to;
            this.posx = posx;
            this.posy = posy;
            // posx and posy are by-value parameters passed on by ref, so only the locals move; the
            // fields still hold the start position.
            changeValue(ref posx, ref posy, to);
            int distX = System.Math.Abs(posx - youx);
            int distY = System.Math.Abs(posy - youy);
            this.d = 0;
            // Diagonal movers need min(dx,dy) diagonal steps plus |dx-dy| straight steps. For
            // example, dx 5 and dy 2 give cp 3 and cx 2, which scores 3*10000 + 2*14142 = 58284
            // plus the accumulated cost.
            if (role == ChipRole.Star
                || role == ChipRole.Cross)
            {
                this.cp = System.Math.Abs(distX - distY);
                this.cx = (distX > distY) ? distY : distX;
            }
            else
            {
                // Other roles use the plain sum of axis distances. d subtracts min(dx,dy), so two
                // positions at the same summed distance are separated by a few units. For example,
                // dx 5 and dy 2 give 70000 - 2, while dx 7 and dy 0 give 70000. Since d is far
                // smaller than 10000, it never outweighs a whole step.
                this.cp = distX + distY;
                this.cx = 0;
                this.d = (distX > distY) ? distY : distX;
            }
            this.cost = cost;
            // A PASS value outside these eight directions adds no step cost.
            switch (to)
            {
                default:
                    return;
                case PASS.Xm:
                case PASS.Xp:
                case PASS.Ym:
                case PASS.Yp:
                    this.cost += cost_p;
                    return;
                case PASS.XmYm:
                case PASS.XmYp:
                case PASS.XpYm:
                case PASS.XpYp:
                    this.cost += cost_x;
                    return;
            }
        }
        /// <summary>
        /// Lower is better: remaining distance cost plus accumulated cost, minus the d adjustment
        /// described above.
        /// </summary>
        public int getCost()
        {
            return getCost(this.cp, this.cx, this.cost) - this.d;
        }
        /// <summary>
        /// Same formula without the d adjustment, usable without an instance.
        /// </summary>
        public static int getCost(int cp, int cx, int cost)
        {
            return cp * cost_p + cx * cost_x + cost;
        }
        /// <summary>
        /// Xm and Xp move x by -1 and +1, Ym and Yp move y the same way, and the combined values
        /// move both; any other value leaves x and y unchanged.
        /// </summary>
        public static void changeValue(ref int x, ref int y, PASS to)
        {
            switch (to)
            {
                default:
                    return;
                case PASS.Xm:
                    x--;
                    return;
                case PASS.Xp:
                    x++;
                    return;
                case PASS.Ym:
                    y--;
                    return;
                case PASS.Yp:
                    y++;
                    return;
                case PASS.XmYm:
                    x--;
                    y--;
                    return;
                case PASS.XmYp:
                    x--;
                    y++;
                    return;
                case PASS.XpYm:
                    x++;
                    y--;
                    return;
                case PASS.XpYp:
                    x++;
                    y++;
                    return;
            }
        }
        /// <summary>
        /// Applies the opposite offset of changeValue, so calling both with the same PASS restores
        /// the original x and y.
        /// </summary>
        public static void changeValueBack(ref int x, ref int y, PASS to)
        {
            switch (to)
            {
                default:
                    return;
                case PASS.Xm:
                    x++;
                    return;
                case PASS.Xp:
                    x--;
                    return;
                case PASS.Ym:
                    y++;
                    return;
                case PASS.Yp:
                    y--;
                    return;
                case PASS.XmYm:
                    x++;
                    y++;
                    return;
                case PASS.XmYp:
                    x++;
                    y--;
                    return;
                case PASS.XpYm:
                    x--;
                    y++;
                    return;
                case PASS.XpYp:
                    x--;
                    y--;
                    return;
            }
        }
    }
}
