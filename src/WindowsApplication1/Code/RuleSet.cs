/*
 * Decides what each generated cell holds. A mapRule keeps a title, a start position, a floor
 * count, and ordered lists of mapChip placement entries and mapColor palettes. getChip first asks
 * each entry whether it forces itself at that floor and position. If none does, it walks the
 * entries again and sums their per-floor frequencies until the sum passes the caller's random
 * value, or returns a new empty Chip. mapLinear entries give frequencies interpolated across a
 * floor range and never force; mapForcePos entries force at one spot and give no frequency.
 * getColor returns the first palette whose floor range contains the floor.
 */
using System.Collections.Generic;

namespace WindowsApplication1.Code
{
    /// <summary>
    /// マップのグローバル規則を定義します
    /// </summary>
    public class mapRule
    {
        /// <summary>
        /// 空白要素のデフォルトの顔文字
        /// </summary>
        public const string defaultEmptyFace = "　";
        /// <summary>
        /// 空白要素のデフォルトの説明文
        /// </summary>
        public const string defaultIntroduction = "何もない";
        /// <summary>
        /// 主人公要素のデフォルトの顔文字
        /// </summary>
        public const string playerFace = "俺";
        /// <summary>
        /// 主人公要素のデフォルトの説明文
        /// </summary>
        public const string playerIntroduction = "俺だよ、俺";
        private string title;
        private int startX;
        private int startY;
        /// <summary>
        /// Holds the given floor count minus one, not the count itself; see the constructor.
        /// </summary>
        private int maxFloor;
        /// <summary>
        /// Order matters: getChip scans this list in insertion order, so an earlier forcing entry
        /// wins, and earlier frequency entries take the lower part of the random range.
        /// </summary>
        private List<mapChip> chips;
        private List<mapColor> colors;
        public string Title {
            get {
                return this.title;
            }
        }
        public int StartX {
            get {
                return this.startX;
            }
        }
        public int StartY {
            get {
                return this.startY;
            }
        }
        public int MaxFloor {
            get {
                return this.maxFloor;
            }
        }
        /// <summary>
        /// マップの規則を初期化する
        /// </summary>
        /// <param name="title">マップのタイトル</param>
        /// <param name="startX">初期位置X</param>
        /// <param name="startY">初期位置Y</param>
        /// <param name="maxFloor">最大のフロア数</param>
        public mapRule(string title, int startX, int startY, int maxFloor)
        {
            this.title = title;
            this.startX = startX;
            this.startY = startY;
            // For a maxFloor argument of 10, MaxFloor reports 9.
            this.maxFloor = maxFloor - 1;
            this.chips = new List<mapChip>();
            this.colors = new List<mapColor>();
        }
        /// <summary>
        /// マップの規則を追加する
        /// </summary>
        public void addChip(mapChip chip)
        {
            this.chips.Add(chip);
        }
        /// <summary>
        /// マップの表示色を追加する
        /// </summary>
        public void addColor(mapColor color)
        {
            this.colors.Add(color);
        }
        /// <summary>
        /// chips で場所を検索し新しい要素を返す
        /// </summary>
        public Chip getChip(int floor, int x, int y, int random, int randomForChip)
        {
            // With no entries at all, every cell becomes a fresh empty Chip.
            if (this.chips.Count != 0)
            {
                //なんかあるデータの場合はそれを優先して返す
                foreach (mapChip c in this.chips)
                {
                    // A forcing entry takes priority over all frequency-based entries, whatever
                    // the random values are.
                    if (c.ifForce(floor, x, y, randomForChip))
                    {
                        return c.Chip;
                    }
                }

                //ランダムの場合はここに達する
                int max = 0;
                // The frequencies form a running total. For example, with entry frequencies 30 and
                // 50, random values 0 to 29 pick the first entry and 30 to 79 pick the second. A
                // value of 80 or more, or an entry with frequency 0, falls past the loop to an
                // empty cell.
                foreach (mapChip c in this.chips)
                {
                    max += c.getFrequency(floor, x, y, randomForChip);
                    // The comparison is strict, so a random value equal to the running total moves
                    // on to the next entry.
                    if (random < max)
                    {
                        return c.Chip;
                    }
                }
            }
            //空白を返す
            return new Chip(mapRule.defaultEmptyFace, ChipRole.Empty, mapRule.defaultIntroduction);
        }
        /// <summary>
        /// フロアの表示色を返す
        /// </summary>
        public mapColor getColor(int floor)
        {
            // Palettes are checked in the order they were added, so the first one whose range
            // covers the floor wins when ranges overlap.
            foreach (mapColor c in this.colors)
            {
                if (c.ifInFloor(floor))
                {
                    return c;
                }
            }
            // Callers get null when no palette covers the floor and must handle that case.
            return null;
        }
    }
    /// <summary>
    /// Base class for placement entries. Each entry builds one Chip in its constructor, shares it
    /// with every cell it fills, and keeps an inclusive floor range that subclasses use in
    /// getFrequency and ifForce.
    /// </summary>
    public abstract class mapChip
    {
        private Chip chip;
        protected int beginFloor;
        protected int endFloor;
        public abstract int getFrequency(int floor, int posX, int posY, int random);
        public abstract bool ifForce(int floor, int posX, int posY, int random);
        public Chip Chip {
            get {
                return this.chip;
            }
        }
        public mapChip(string face, ChipRole role, string intro, int beginFloor, int endFloor)
        {
            this.chip = new Chip(face, role, intro);
            this.beginFloor = beginFloor;
            // An end floor below the begin floor is clamped, so begin 5 with end 3 becomes the
            // single floor 5.
            this.endFloor = (endFloor >= beginFloor) ? endFloor : beginFloor;
        }
    }
    /// <summary>
    /// 要素の出現頻度の傾きを定義する
    /// </summary>
    public class mapLinear : mapChip
    {
        /// <summary>
        /// Frequencies at the begin floor and at the end floor; floors in between are interpolated
        /// in getFrequency.
        /// </summary>
        private int freqFirst;
        private int freqLast;
        /// <param name="face">使用する顔文字</param>
        /// <param name="freqFirst">開始階での出現確率</param>
        /// <param name="freqLast">終了階での出現確率</param>
        /// <param name="beginFloor">開始階</param>
        /// <param name="endFloor">終了階</param>
        public mapLinear(string face, ChipRole role, string intro, int freqFirst, int freqLast, int beginFloor, int endFloor)
            : base(face, role, intro, beginFloor, endFloor)
        {
            this.freqFirst = freqFirst;
            this.freqLast = freqLast;
        }
        /// <summary>
        /// 要素の出現確率を得る
        /// </summary>
        public override int getFrequency(int nowFloor, int posX, int posY, int random)
        {
            // Floors outside the inclusive range contribute nothing to the random total in
            // mapRule.getChip.
            if (nowFloor < this.beginFloor
                || nowFloor > this.endFloor)
            {
                return 0;
            }
            int result;
            // A one-floor range would make the divisor below zero, so the first frequency is used
            // directly.
            if (this.beginFloor == this.endFloor)
            {
                result = this.freqFirst;
            }
            else
            {
                // Linear interpolation, with integer division that truncates. For example,
                // freqFirst 100 and freqLast 20 over floors 0 to 8 on floor 2 give (100*6 +
                // 20*2)/8 = 640/8 = 80.
                result = (this.freqFirst * (this.endFloor - nowFloor)
                    + this.freqLast * (nowFloor - this.beginFloor))
                    / (this.endFloor - this.beginFloor);
            }
            // Clamps the result to the range 0 to MyGameZone.freq_max, so negative configured
            // frequencies yield 0 and the running total in getChip never shrinks.
            if (result > MyGameZone.freq_max)
            {
                result = MyGameZone.freq_max;
            }
            else if (result < 0)
            {
                result = 0;
            }
            return result;
        }
        /// <summary>
        /// 強制で出現する
        /// </summary>
        /// <returns>もしなければ false</returns>
        public override bool ifForce(int floor, int posX, int posY, int random)
        {
            // Linear entries only ever take part through their frequency.
            return false;
        }
    }
    /// <summary>
    /// 要素をある一定の階で特定の場所に配置する
    /// </summary>
    public class mapForcePos : mapChip
    {
        private int px;
        private int py;
        /// <summary>
        /// 該当する階で場所を特定して配置する
        /// </summary>
        public mapForcePos(string face, ChipRole role, string intro, int x, int y, int beginFloor, int endFloor)
            : base(face, role, intro, beginFloor, endFloor)
        {
            this.px = x;
            this.py = y;
        }
        /// <summary>
        /// 要素の出現確率を得る
        /// </summary>
        public override int getFrequency(int nowFloor, int posX, int posY, int random)
        {
            // Returning 0 keeps forced entries out of the random range entirely.
            return 0;
        }
        /// <summary>
        /// 強制で出現する
        /// </summary>
        /// <returns>もしなければ false</returns>
        public override bool ifForce(int floor, int posX, int posY, int random)
        {
            // Matches only the exact position, and only on floors inside the inclusive range.
            return (floor >= this.beginFloor
                && floor <= this.endFloor
                && this.px == posX
                && this.py == posY);
        }
    }
    /// <summary>
    /// Holds four colour values for an inclusive floor range. Unlike mapChip, it does not clamp an
    /// end floor below the start floor, so such a palette matches no floor.
    /// </summary>
    public class mapColor
    {
        private int startFloor;
        private int endFloor;
        private uint c1;
        private uint c2;
        private uint select;
        private uint text;
        public uint C1 {
            get {
                return this.c1;
            }
        }
        public uint C2 {
            get {
                return this.c2;
            }
        }
        public uint Select {
            get {
                return this.select;
            }
        }
        public uint Text {
            get {
                return this.text;
            }
        }
        public mapColor(int startFloor, int endFloor, uint c1, uint c2, uint select, uint text)
        {
            this.startFloor = startFloor;
            this.endFloor = endFloor;
            this.c1 = c1;
            this.c2 = c2;
            this.select = select;
            this.text = text;
        }
        /// <summary>
        /// その階で使用する布石かどうかを返す
        /// </summary>
        public bool ifInFloor(int i)
        {
            return (i >= this.startFloor && i <= this.endFloor);
        }
    }
}
