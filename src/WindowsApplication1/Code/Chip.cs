/*
 * Holds one map cell (display face, role and description) and turns a ChipRole into a Japanese
 * display name, a description and an ItemUsage group through three separate static switches. The
 * switches cover different roles: names cover Next, Rock, Metal, Plus, Cross, Star and every item
 * role, while descriptions and usage groups cover only the nineteen item roles. Any role without a
 * case falls to the default branch.
 */
namespace WindowsApplication1.Code
{
    /// <summary>
    /// All three fields are set only in the constructor and read through getters, so a Chip never
    /// changes after it is built; mapRule.getChip returns the same Chip object for every cell that
    /// one mapChip entry fills.
    /// </summary>
    public class Chip
    {
        private string face;
        private ChipRole role;
        private string intro;
        public string Face {
            get {
                return this.face;
            }
        }
        public ChipRole Role {
            get {
                return this.role;
            }
        }
        public string Intro {
            get {
                return this.intro;
            }
        }
        /// <summary>
        /// Stores the arguments as given with no checks, so null or empty strings pass straight
        /// through to Face and Intro.
        /// </summary>
        public Chip(string face, ChipRole role, string intro)
        {
            this.face = face;
            this.role = role;
            this.intro = intro;
        }
        /// <summary>
        /// Returns the display name for a role, including the non-item roles Next, Rock, Metal,
        /// Plus, Cross and Star; any role without a case, such as Empty, gets the literal "none".
        /// </summary>
        public static string getItemName(ChipRole r)
        {
            switch (r)
            {
                case ChipRole.Next:
                    return "階段";
                case ChipRole.Rock:
                    return "大きな岩";
                case ChipRole.Metal:
                    return "鉄の壁";
                case ChipRole.Plus:
                    return "縦横魔";
                case ChipRole.Cross:
                    return "斜め魔";
                case ChipRole.Star:
                    return "スター男";
                case ChipRole.Ice:
                    return "氷の塊";
                case ChipRole.Beam:
                    return "デストロイビーム装置";
                case ChipRole.Burn:
                    return "台風の目爆弾";
                case ChipRole.Time:
                    return "怪物符引き札";
                case ChipRole.Freeze:
                    return "完全冷凍カード";
                case ChipRole.Arrow:
                    return "ロケット花火";
                case ChipRole.Mouse:
                    return "ヘビ玉";
                case ChipRole.Hane:
                    return "ホッピング装置";
                case ChipRole.Card:
                    return "ICテレホンカード";
                case ChipRole.Rockbreak:
                    return "つるはし";
                case ChipRole.Fire:
                    return "溶接花火";
                case ChipRole.Grass:
                    return "ガラスの灰皿";
                case ChipRole.Phone:
                    return "時計";
                case ChipRole.Giga:
                    return "十億迫力装置";
                case ChipRole.Air:
                    return "空気入れ";
                case ChipRole.Vacuum:
                    return "バキューム";
                case ChipRole.Warp:
                    return "ワープロッド";
                case ChipRole.Matsu:
                    return "ラップの芯";
                case ChipRole.Change:
                    return "プレイスエクスチェンジロッド";
                // Reached by Empty and by any role not listed above; this is the same text the
                // other two lookups return for roles they do not cover.
                default:
                    return "none";
            }
        }
        /// <summary>
        /// Only the item roles have a description here; Next, Rock, Metal, Plus, Cross, Star and
        /// Empty all fall through to "none", even though getItemName gives them names.
        /// </summary>
        public static string getItemIntro(ChipRole r)
        {
            switch (r)
            {
                case ChipRole.Ice:
                    return "透明な氷の塊を置く。敵は氷の存在に気付かず通過できない。置いた氷は再び拾うことができる。";
                case ChipRole.Beam:
                    return "直線上の全てのものを貫通し、階段以外消し去る。射程距離は無限大。但し反動で１ターン動けなくなる。";
                case ChipRole.Burn:
                    return "台風の目のように中心が無害な爆弾。周囲８マスにある階段以外のものを全て消し去る。但し反動で１ターン動けなくなる。";
                case ChipRole.Time:
                    return "ずっと俺のターンになる。次の階へ移動するまで有効。";
                case ChipRole.Freeze:
                    return "アタイの周囲の５×５の正方形範囲内の敵、アイテムを凍らせる。但し反動で１ターン動けなくなる。できた氷は回収できる。";
                case ChipRole.Arrow:
                    return "ロケット花火を直線上に発射して敵に当てて倒す。射程距離は８マス分。敵との間に障害物や階段があると阻まれてしまう。";
                case ChipRole.Mouse:
                    return "黒い煙が大量に出て伸びる。地味。だが、それがいい。しかし使っても何も起こらない。";
                case ChipRole.Hane:
                    return "その場でバタバタ跳ねる。それ以外に何も起こらない。";
                case ChipRole.Card:
                    return "ICカード対応公衆電話で電話ができる。しかし公衆電話が見当たらない。";
                case ChipRole.Rockbreak:
                    return "隣接する岩や氷を砕くことができる。";
                case ChipRole.Fire:
                    return "隣接する鉄の壁や氷を溶解させることができる。";
                case ChipRole.Grass:
                    return "隣接する敵を倒す事が出来る。";
                case ChipRole.Phone:
                    return "時間が分かる。それ以上でもそれ以下でもない。";
                case ChipRole.Giga:
                    return "直線上をものすごい勢いで突き進む。経路上の敵やアイテムを消し去り、障害物や階段前で止まる。但し反動で１ターン動けなくなる。";
                case ChipRole.Air:
                    return "自転車のタイヤに空気を入れるために使う。しかしここには自転車は無い。";
                case ChipRole.Vacuum:
                    return "フロア内のものを全部回収する。";
                case ChipRole.Warp:
                    return "２マス先へワープする。移動先に障害物や敵がいる場合は失敗する。";
                case ChipRole.Matsu:
                    return "ラップは使い果たしているようだ。";
                case ChipRole.Change:
                    return "直線上のオブジェと俺の位置を入れ替える。";
                default:
                    return "none";
            }
        }
        /// <summary>
        /// Puts each of the nineteen item roles into exactly one of two groups, Around or Mine,
        /// using case fall-through so each group ends in a single return; the set of roles matches
        /// the set getItemIntro describes.
        /// </summary>
        public static ItemUsage getItemUsage(ChipRole r)
        {
            switch (r)
            {
                case ChipRole.Rockbreak:
                case ChipRole.Fire:
                case ChipRole.Ice:
                case ChipRole.Grass:
                case ChipRole.Arrow:
                case ChipRole.Warp:
                case ChipRole.Change:
                case ChipRole.Giga:
                case ChipRole.Beam:
                    return ItemUsage.Around;
                case ChipRole.Vacuum:
                case ChipRole.Burn:
                case ChipRole.Freeze:
                case ChipRole.Time:
                case ChipRole.Phone:
                case ChipRole.Mouse:
                case ChipRole.Hane:
                case ChipRole.Card:
                case ChipRole.Air:
                case ChipRole.Matsu:
                    return ItemUsage.Mine;
                // Every non-item role, including Empty and the map objects Next, Rock, Metal,
                // Plus, Cross and Star, is reported as Unable.
                default:
                    return ItemUsage.Unable;
            }
        }
    }
}
