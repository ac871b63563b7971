/*
 * Runs a turn-based grid game on a 15 by 10 board of buttons. The player clicks a square in line
 * with their position to walk there, or uses an item toward a direction, and enemies of three
 * roles then chase the player by path search. startNewStage seeds the random source, builds the
 * floor through the map rule and opens input; each action goes through playing, which walks via
 * move or applies useItem, lets enemies act through action and searchPass, and ends the run in
 * afterAct on defeat or past the top floor. All these methods share the board state: the Chip of
 * each field button, the player coordinates, the floor number and the stun and time-stop flags.
 * Outcomes reach listeners through the history, game and itemGet events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WindowsApplication1.Code;
using System.ComponentModel;
using AppInfo = WindowsApplication2.AppInfo;

namespace WindowsApplication1
{
    ///　ゲーム画面制御
    public class MyGameZone : UserControl
    {
        private const int fieldpos_x = 0, fieldpos_y = 0;
        /// <summary>
        /// Each square is a 20 by 20 pixel button, so the 15 by 10 grid fills exactly 300 by 200
        /// pixels, the control size set in InitializeComponent.
        /// </summary>
        private const int fieldbuttonsize = 20;
        /// <summary>
        /// Board width and height in squares, 150 squares in all; every loop over field and every
        /// bounds check is written against these two values.
        /// </summary>
        public const int fieldsize_x = 15, fieldsize_y = 10;
        /// <summary>
        /// Upper bound handed to rand.rand for both the per-floor value and the per-square value
        /// that createNewStage passes to the map rule.
        /// </summary>
        public const int freq_max = 100000;


        private IContainer components = null;       ///　デザイナーで使用

        /// <summary>
        /// Releases designer components only on an explicit dispose, then lets the base control
        /// clean up its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MyGameZone
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DoubleBuffered = true;
            this.Name = "MyGameZone";
            this.Size = new System.Drawing.Size(300, 200);
            this.ResumeLayout(false);

        }

        #endregion





        /// <summary>
        /// Indexed [x, y] with x from 0 to 14 and y from 0 to 9; each button also keeps its own
        /// coordinates so the click handler can find its square.
        /// </summary>
        private ExButton[,] field;            //マスの配列定義
        /// <summary>
        /// The player is not stored as a chip: the square at these coordinates normally holds an
        /// Empty chip, and only its button text shows the player face, which move restores from
        /// Chip.Face when the player leaves.
        /// </summary>
        private int youX, youY;         //主人公座標
        /// <summary>
        /// 0 before the first game, 1 on the first floor, raised by each Next square reached; the
        /// run is won once it exceeds rule.MaxFloor.
        /// </summary>
        private int nowFloor;             //現在の階数
        private mapRule rule;           //どういうマップか（キャラ配置率とか、マップの色とか、主人公の初期位置とかなど）
        /// <summary>
        /// Created from the seed given to startNewStage and read by createNewStage when filling a
        /// floor.
        /// </summary>
        private MyRand rand;            //ランダム管理
        /// <summary>
        /// Falls on defeat, on reaching the top, on giving up, and when an Ice block is thrown
        /// outside the board; playing ignores every action while it is false.
        /// </summary>
        private bool nowPlay;           //ゲーム継続中かどうか
        private ToolTip tooltip;        //ツールチップを表示するコンポーネント
        /// <summary>
        /// Set by Beam, Burn, Freeze and Giga; playing then gives the enemies one extra turn with
        /// the player standing still and clears it again.
        /// </summary>
        private bool stun;              //行動不能かどうか
        /// <summary>
        /// Set by the Time item and cleared when a floor is climbed; while set, action moves no
        /// enemy and ifOutFuture raises no warning.
        /// </summary>
        private bool timestop;          //時を止めているかどうか
        /// <summary>
        /// When false, outAlert shows no dialog and answers as if OK had been pressed, so dangerous
        /// steps go ahead silently.
        /// </summary>
        private bool safeAlert;         //危ないとこへ移動するときに警告を出すかどうか
        private Button dummy;           //フィールドの端を指定するのに使うだけのボタン（画面表示では使用しない）



        //処理中フィールドボタンをクリックできなくするフラグ
        private volatile bool allowFieldClickEvent;


        /// <summary>
        /// Builds all the buttons once; later floors only change their chips, text, tooltips and
        /// colors, never the buttons themselves.
        /// </summary>
        public MyGameZone()
        {
            InitializeComponent();      //コンポーネント初期化

            // One ToolTip serves all squares; every chip change below is followed by SetToolTip so
            // the hint matches the chip's Intro.
            tooltip = new ToolTip();
            tooltip.InitialDelay = 500;
            tooltip.ReshowDelay = 500;

            dummy = new Button();
            dummy.Parent = this;
            dummy.Size = new Size(0, 0);
            dummy.UseVisualStyleBackColor = false;
            field = new ExButton[fieldsize_x, fieldsize_y];
            for (int y = 0; y < fieldsize_y; y++)
            {
                for (int x = 0; x < fieldsize_x; x++)
                {
                    // The button receives its grid position here, which field_Click reads back as
                    // button.X and button.Y.
                    field[x, y] = new ExButton(x, y);
                    field[x, y].Parent = this;
                    field[x, y].Text = mapRule.defaultEmptyFace;
                    field[x, y].Font = new Font("ＭＳ ゴシック", 9);
                    field[x, y].FlatStyle = FlatStyle.Flat;
                    field[x, y].FlatAppearance.BorderSize = 0;
                    field[x, y].Size = new Size(fieldbuttonsize, fieldbuttonsize);
                    // Pixel position is grid position times 20, e.g. square (3, 2) sits at (60,
                    // 40).
                    field[x, y].Location = new Point(fieldbuttonsize * x, fieldbuttonsize * y);
                    // Click starts a walk toward that square; MouseLeave only drops keyboard focus
                    // so no button stays highlighted.
                    field[x, y].Click += new EventHandler(field_Click);
                    field[x, y].MouseLeave += new EventHandler(field_down);
                    field[x, y].UseVisualStyleBackColor = false;
                }
            }
            // No square starts with focus.
            ActiveControl = null;

            // Floor 0 with a null rule and nowPlay false marks that no game has started, so clicks
            // are ignored until startNewStage.
            nowFloor = 0;

            // Paints the empty board with a fixed color set before any map rule supplies its own.
            changeButtonColor(new mapColor(0, 2, 0xFF9FEFAF, 0xFF7FDF9F, uint.MaxValue, 0xFF000000));          ///デフォルト値

            youX = 0;
            youY = 0;
            rule = null;
            rand = null;
            nowPlay = false;
            allowFieldClickEvent = false;
            stun = false;
            timestop = false;
            safeAlert = true;
        }



        /// <summary>
        /// マス目の色を変更する
        /// </summary>
        /// <param name="c"></param>
        private void changeButtonColor(mapColor c)
        {
            // A null color set leaves the board as it is.
            if (c != null)
            {
                // Checkerboard: squares with even x + y use C1, odd ones C2, e.g. (0,0) and (1,1)
                // get C1 while (1,0) gets C2; border, checked and mouse-over colors copy the
                // square's own color so hovering shows no change, and only mouse-down shows
                // Select.
                for (int y = 0; y < fieldsize_y; y++)
                {
                    for (int x = 0; x < fieldsize_x; x++)
                    {
                        // The uint ARGB values are cast to int to compare with ToArgb, so
                        // 0xFF000000 compares as a negative int; each property is written only
                        // when it differs, leaving buttons untouched when the floor color is
                        // unchanged.
                        if (field[x, y].ForeColor.ToArgb() != (int)c.Text) { field[x, y].ForeColor = Color.FromArgb((int)c.Text); }
                        if (field[x, y].BackColor.ToArgb() != (int)((x + y) % 2 == 0 ? c.C1 : c.C2)) { field[x, y].BackColor = Color.FromArgb((int)((x + y) % 2 == 0 ? c.C1 : c.C2)); }
                        if (field[x, y].FlatAppearance.BorderColor.ToArgb() != (int)((x + y) % 2 == 0 ? c.C1 : c.C2)) { field[x, y].FlatAppearance.BorderColor = Color.FromArgb((int)((x + y) % 2 == 0 ? c.C1 : c.C2)); }
                        if (field[x, y].FlatAppearance.CheckedBackColor.ToArgb() != (int)((x + y) % 2 == 0 ? c.C1 : c.C2)) { field[x, y].FlatAppearance.CheckedBackColor = Color.FromArgb((int)((x + y) % 2 == 0 ? c.C1 : c.C2)); }
                        if (field[x, y].FlatAppearance.MouseDownBackColor.ToArgb() != (int)c.Select) { field[x, y].FlatAppearance.MouseDownBackColor = Color.FromArgb((int)c.Select); }
                        if (field[x, y].FlatAppearance.MouseOverBackColor.ToArgb() != (int)((x + y) % 2 == 0 ? c.C1 : c.C2)) { field[x, y].FlatAppearance.MouseOverBackColor = Color.FromArgb((int)((x + y) % 2 == 0 ? c.C1 : c.C2)); }
                    }
                }
            }
        }


        /// <summary>
        /// 新しいゲームを開始する
        /// </summary>
        public void startNewStage(mapRule rule,int randomSeed)
        {
            // Rule, start position, random source and floor must all be set before createNewStage,
            // which reads each of them.
            this.rule = rule;
            youX = rule.StartX;
            youY = rule.StartY;
            rand = new MyRand((uint)randomSeed);
            nowFloor = 1;
            createNewStage();
            // Input opens only after the floor is fully built.
            allowFieldClickEvent = true;
            stun = false;
            nowPlay = true;
            OnHistory(DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " 俺の冒険が始まった！");
            // The goal shown is MaxFloor + 1 because afterAct reports the win once nowFloor
            // exceeds MaxFloor, e.g. MaxFloor 9 means reaching floor 10.
            MessageBox.Show("" + (this.rule.MaxFloor + 1) + "階を目指す俺の冒険が始まった！");
            // Game listeners receive "start" here and "exit" whenever a run ends.
            OnGame("start");
        }


        /// <summary>
        /// 現在の階のマップを生成する
        /// </summary>
        private void createNewStage()
        {
            // One value is drawn per floor and passed to every square next to a fresh per-square
            // value, so getChip gets both a floor-wide and a local random number.
            int chiprands = rand.rand(freq_max);
            for (int y = 0; y < fieldsize_y; y++)
            {
                for (int x = 0; x < fieldsize_x; x++)
                {
                    field[x, y].Chip = rule.getChip(nowFloor, x, y, rand.rand(freq_max), chiprands);
                    tooltip.SetToolTip(field[x, y], field[x, y].Chip.Intro);
                }
            }
            // The start square must be Empty because the player's square counts as holding no
            // chip; an enemy left there would make outCheck report a loss on the first action.
            if (field[youX, youY].Chip.Role != ChipRole.Empty)
            {
                //主人公の位置のマスは空にする
                field[youX, youY].Chip = new Chip(mapRule.defaultEmptyFace, ChipRole.Empty, mapRule.defaultIntroduction);
            }
            // Player face is drawn before colors change, and colors come from the rule for the
            // current floor.
            showPlayer();
            changeButtonColor(rule.getColor(nowFloor));
        }


        /// <summary>
        /// ユーザー表示の為の処理
        /// </summary>
        private void showPlayer()
        {
            // Only the text and tooltip change; the Chip under the player stays as it is.
            field[youX, youY].Text = mapRule.playerFace;
            tooltip.SetToolTip(field[youX, youY], mapRule.playerIntroduction);
        }



        #region イベント

        /// <summary>
        /// History listeners get each message paired with the current floor, game listeners get
        /// "start" or "exit", and itemGet listeners get the role of every collected item.
        /// </summary>
        public delegate void GameEventHandler(string text);
        public delegate void HistoryEventHandler(History h);
        public delegate void ItemGetEventHandler(ChipRole role);
        public event HistoryEventHandler history;
        /// <summary>
        /// Each On method checks for subscribers first, so raising an event with none attached does
        /// nothing.
        /// </summary>
        public void OnHistory(string text)
        {
            if (history != null)
            {
                history(new History(text, nowFloor));
            }
        }

        public event GameEventHandler game;
        public void OnGame(string text)
        {
            if (game != null)
            {
                game(text);
            }
        }
        public event ItemGetEventHandler itemGet;
        public void OnItemGet(ChipRole role)
        {
            if (itemGet != null)
            {
                itemGet(role);
            }
        }

        /// <summary>
        /// マス目押したときの挙動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void field_Click(object sender, EventArgs e)
        {
            ExButton button = (ExButton)sender;
            // A click always means walking, passed as role Empty with the square's absolute
            // coordinates; items reach playing with a direction offset instead.
            playing(ChipRole.Empty, button.X, button.Y);
            // Drops focus after the turn so the clicked square is not left highlighted.
            ActiveControl = null;
        }


        /// <summary>
        /// マウスが離れたらフォーカスを外す
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void field_down(object sender, EventArgs e)
        {
            // Leaving a square with the mouse removes focus from it.
            ActiveControl = null;
        }


        #endregion


        /// <summary>
        /// Read-only view of whether a run is in progress.
        /// </summary>
        public bool NowPlay
        {
            get { return nowPlay; }
        }


        /// <summary>
        /// Write-only switch for the danger confirmation used by outAlert.
        /// </summary>
        public bool SafeAlert
        {
            set
            {
                safeAlert = value;
            }
        }



        #region 処理

        /// <summary>
        /// プレイヤーの行動
        /// </summary>
        /// <param name="role"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void playing(ChipRole role, int x, int y)
        {
            // Input is closed for the whole turn, so a second click arriving while a dialog pumps
            // messages is ignored; it reopens only if the game goes on.
            if (allowFieldClickEvent && nowPlay)
            {
                allowFieldClickEvent = false;
                // With role Empty, x and y are the clicked square; with an item role they are a
                // direction offset that useItem adds to the player's position.
                if (role == ChipRole.Empty)
                {                   
                    //縦横斜めのみ移動できる
                    if (Math.Abs(youX - x) == Math.Abs(youY - y) || youX == x || youY == y)
                    {
                        // Only squares in the same row, column or diagonal are accepted, e.g. from
                        // (2,3) both (5,6) and (2,9) work, while (5,4) does neither, so nothing
                        // moves and no enemy acts.
                        move(x, y);
                    }
                }
                else
                {
                    // Any role other than Empty is an item use.
                    useItem(role, x, y);
                }
                // Returning here leaves input closed, so an ended run accepts no more clicks.
                if (afterAct())
                {
                    return;
                }
                // A stunned player loses a turn: moving to the own square takes one in-place Empty
                // step, which gives the enemies one more turn through action.
                if (stun)
                {
                    OnHistory("俺は反動で動けない！");
                    move(youX, youY);
                    // The extra enemy turn can itself end the run, again leaving input closed.
                    if (afterAct())
                    {
                        return;
                    }
                    stun = false;
                    OnHistory("俺はバランスを立て直した！");
                }
                allowFieldClickEvent = true;
            }
        }

        /// <summary>
        /// 行動後のゲーム終了判定
        /// </summary>
        /// <returns></returns>
        private bool afterAct()
        {
            // Defeat is checked before the win: an enemy standing on the player's square, named in
            // the message.
            if (outCheck())
            {
                OnHistory("俺は" + Chip.getItemName(field[youX, youY].Chip.Role) + "の攻撃で倒れた！");
                nowPlay = false;
                OnGame("exit");
                return true;
            }
            // Reaching the Next square on the last floor pushes nowFloor past MaxFloor without
            // building a new board, which ends the run as a win.
            if (nowFloor > rule.MaxFloor)
            {
                OnHistory("俺は遂に頂上にたどり着いた！");
                MessageBox.Show("俺は遂に頂上にたどり着いた！", AppInfo.Title);
                OnHistory(DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " Your Quest is Over.");
                nowPlay = false;
                OnGame("exit");
                return true;
            }
            return false;
        }

        /// <summary>
        /// 道具使った時
        /// </summary>
        /// <param name="role"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void useItem(ChipRole role, int x, int y)
        {
            OnHistory("俺は" + Chip.getItemName(role) + "を使った！");
            int bx, by;
            // bx, by is the first square in the chosen direction, e.g. player (4,4) with offset
            // (1,0) gives (5,4); ray items keep adding the same offset, so they need a nonzero
            // offset to leave the board.
            bx = youX + x;
            by = youY + y;
            // count is a step counter for Arrow and a found flag for Giga, Vacuum and Change.
            int count = 0;
            switch (role)
            {
                case ChipRole.Ice:
                    // Ice is placed only on an Empty adjacent square; otherwise it is lost.
                    if (ifInField(bx, by))
                    {
                        if (field[bx, by].Chip.Role == ChipRole.Empty)
                        {
                            OnHistory("氷の塊を置いた！");
                            field[bx, by].Chip = new Chip("Δ", ChipRole.Ice, "冷酷な氷");
                            tooltip.SetToolTip(field[bx, by], field[bx, by].Chip.Intro);
                        }
                        else
                        {
                            OnHistory("氷の塊を置く事ができず、とけてしまった！");
                        }
                    }
                    else
                    {
                        // Throwing ice off the board ends the run: the player's square is cleared
                        // and nowPlay falls, so the end of this method raises game "exit".
                        OnHistory("世界の境界が破れて、俺は外に放り出された！");
                        clearChip(youX, youY);
                        nowPlay = false;
                    }
                    break;
                case ChipRole.Beam:
                    // Beam sweeps from the first square to the edge, erasing enemies, walls and
                    // items alike; only Empty and Next squares survive.
                    for (; ifInField(bx, by); bx += x, by += y)
                    {
                        if (field[bx, by].Chip.Role != ChipRole.Empty && field[bx, by].Chip.Role != ChipRole.Next)
                        {
                            OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "を消し去った！");
                            clearChip(bx, by);
                        }
                    }
                    // The heavy items stun the player, costing an extra enemy turn in playing.
                    stun = true;
                    break;
                case ChipRole.Burn:
                    // 3 by 3 block centered on the target, e.g. target (5,4) covers x 4 to 6 and y
                    // 3 to 5; squares outside the board are skipped.
                    for (int yy = by - 1; yy <= by + 1; yy++)
                    {
                        for (int xx = bx - 1; xx <= bx + 1; xx++)
                        {
                            if (ifInField(xx, yy) && field[xx, yy].Chip.Role != ChipRole.Empty && field[xx, yy].Chip.Role != ChipRole.Next)
                            {
                                OnHistory(Chip.getItemName(field[xx, yy].Chip.Role) + "を消し去った！");
                                clearChip(xx, yy);
                            }
                        }
                    }
                    stun = true;
                    break;
                case ChipRole.Time:
                    OnHistory("ずっと俺のターン！");
                    // Enemies stay frozen until the next floor is reached, where move clears the
                    // flag.
                    timestop = true;
                    break;
                case ChipRole.Freeze:
                    // 5 by 5 block around the target; enemies and items become Ice, while Empty,
                    // Next, Rock, Metal and existing Ice stay.
                    for (int yy = by - 2; yy <= by + 2; yy++)
                    {
                        for (int xx = bx - 2; xx <= bx + 2; xx++)
                        {
                            if (ifInField(xx, yy) && field[xx, yy].Chip.Role != ChipRole.Empty && field[xx, yy].Chip.Role != ChipRole.Next && field[xx, yy].Chip.Role != ChipRole.Rock && field[xx, yy].Chip.Role != ChipRole.Metal && field[xx, yy].Chip.Role != ChipRole.Ice)
                            {
                                OnHistory(Chip.getItemName(field[xx, yy].Chip.Role) + "を凍らせた!");
                                field[xx, yy].Chip = new Chip("Δ",ChipRole.Ice, "冷酷な氷");
                                tooltip.SetToolTip(field[xx, yy], field[xx, yy].Chip.Intro);
                            }
                        }
                    }
                    stun = true;
                    break;
                case ChipRole.Arrow:
                    // The arrow flies until it hits something: Next, Rock, Metal or Ice stop it
                    // unharmed, an enemy is removed and stops it, any other square lets it pass.
                    for (; ifInField(bx, by); bx += x, by += y)
                    {
                        bool hit = true;
                        switch (field[bx, by].Chip.Role)
                        {
                            case ChipRole.Next:
                            case ChipRole.Rock:
                            case ChipRole.Metal:
                            case ChipRole.Ice:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "に阻まれた！");
                                break;
                            case ChipRole.Plus:
                            case ChipRole.Cross:
                            case ChipRole.Star:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "を倒した！");
                                clearChip(bx, by);
                                break;
                            default:
                                hit = false;
                                break;
                        }
                        if (hit)
                        {
                            break;
                        }
                        // After 8 passed squares the arrow drops, e.g. from (0,0) with (1,0) over
                        // an empty row it last checks (8,0).
                        if (++count == 8)
                        {
                            OnHistory("何にも当たらずに地面に落ちた！");
                            break;
                        }
                    }
                    break;
                // These roles only log a message, yet the enemies still take their turn at the end
                // of the method.
                case ChipRole.Mouse:
                    OnHistory("黒い煙が出て、ヘビ玉が長くなった！");
                    break;
                case ChipRole.Hane:
                    OnHistory("しかし、なにもおこらない！");
                    break;
                case ChipRole.Card:
                    OnHistory("やっぱり、こんな所には公衆電話はなかった！");
                    break;

                case ChipRole.Rockbreak:
                    // Acts on the adjacent square only: Rock and Ice are smashed, while Next,
                    // Metal and enemies resist.
                    if (ifInField(bx, by))
                    {
                        switch (field[bx, by].Chip.Role)
                        {
                            case ChipRole.Rock:
                            case ChipRole.Ice:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "を粉々に砕いた！");
                                clearChip(bx, by);
                                break;
                            case ChipRole.Next:
                            case ChipRole.Metal:
                            case ChipRole.Plus:
                            case ChipRole.Cross:
                            case ChipRole.Star:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "は砕けない！");
                                break;
                            default:
                                OnHistory("しかし砕くものがなかった！");
                                break;
                        }
                    }
                    else
                    {
                        OnHistory("世界の境界には全然歯が立たない！");
                    }
                    break;
                case ChipRole.Fire:
                    // Acts on the adjacent square only: Metal and Ice melt, while Next, Rock and
                    // enemies are immune.
                    if (ifInField(bx, by))
                    {
                        switch (field[bx, by].Chip.Role)
                        {
                            case ChipRole.Next:
                            case ChipRole.Rock:
                            case ChipRole.Plus:
                            case ChipRole.Cross:
                            case ChipRole.Star:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "は無理だ！");
                                break;
                            case ChipRole.Metal:
                            case ChipRole.Ice:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "を溶かした！");
                                clearChip(bx, by);
                                break;
                            default:
                                OnHistory("しかし意味がなかった！");
                                break;
                        }
                    }
                    else
                    {
                        OnHistory("世界の境界には全然歯が立たない！");
                    }
                    break;
                case ChipRole.Grass:
                    // Kills an enemy on the adjacent square only; anything else, or the board
                    // edge, is a miss.
                    if (ifInField(bx, by))
                    {
                        switch (field[bx, by].Chip.Role)
                        {
                            case ChipRole.Plus:
                            case ChipRole.Cross:
                            case ChipRole.Star:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "を倒した！");
                                clearChip(bx, by);
                                break;
                            default:
                                OnHistory("しかしそこには倒す相手がいない！");
                                break;
                        }
                    }
                    else
                    {
                        OnHistory("しかしそこには倒す相手がいない！");
                    }
                    break;
                case ChipRole.Phone:
                    OnHistory("現在の時刻は「" + DateTime.Now.ToShortTimeString() + "」です。");
                    break;
                case ChipRole.Giga:
                    // The player charges along the ray: the starting square is cleared, every
                    // enemy and item passed is erased, and the first Next, Rock, Metal or Ice
                    // stops the charge.
                    clearChip(youX, youY);
                    for (; ifInField(bx, by); bx += x, by += y)
                    {
                        switch (field[bx, by].Chip.Role)
                        {
                            case ChipRole.Empty:
                                break;
                            case ChipRole.Next:
                            case ChipRole.Rock:
                            case ChipRole.Metal:
                            case ChipRole.Ice:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "にぶつかって止まった！");
                                // Marks that a blocker, not the edge, stopped the charge.
                                count = 1;
                                break;
                            default:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "を消し去った！");
                                clearChip(bx, by);
                                break;
                        }
                        if (count == 1) { break; }
                    }
                    if (count == 0)
                    {
                        OnHistory("壁にぶつかって止まった！");
                    }
                    // The player lands one square before where the loop stopped, either the
                    // blocker or the first square outside; e.g. from (2,2) with (1,0) and a clear
                    // row the loop stops at x 15, leaving the player at (14,2).
                    youX = bx - x;
                    youY = by - y;
                    showPlayer();
                    stun = true;
                    break;
                case ChipRole.Air:
                    OnHistory("しかし、使い道がない！");
                    break;
                case ChipRole.Vacuum:
                    // Scans the whole board and collects every chip whose role is not Empty, Next,
                    // Rock, Metal or an enemy, Ice included, raising itemGet for each.
                    for (int yy = 0; yy < fieldsize_y; yy++)
                    {
                        for (int xx = 0; xx < fieldsize_x; xx++)
                        {
                            switch (field[xx, yy].Chip.Role)
                            {
                                case ChipRole.Empty:
                                case ChipRole.Next:
                                case ChipRole.Rock:
                                case ChipRole.Metal:
                                case ChipRole.Plus:
                                case ChipRole.Cross:
                                case ChipRole.Star:
                                    break;
                                default:
                                    OnItemGet(field[xx, yy].Chip.Role);
                                    OnHistory(Chip.getItemName(field[xx, yy].Chip.Role) + "を回収した！");
                                    clearChip(xx, yy);
                                    count = 1;
                                    break;
                            }
                        }
                    }
                    if (count == 0)
                    {
                        OnHistory("回収できるものがなかった！");
                    }
                    break;
                case ChipRole.Warp:
                    // Warp aims two squares away, e.g. player (3,3) with (0,1) lands on (3,5); the
                    // square in between is ignored.
                    bx += x;
                    by += y;
                    if (ifInField(bx, by))
                    {
                        switch (field[bx, by].Chip.Role)
                        {
                            case ChipRole.Rock:
                            case ChipRole.Metal:
                            case ChipRole.Ice:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "がワープ先にあってワープできない！");
                                break;
                            case ChipRole.Plus:
                            case ChipRole.Cross:
                            case ChipRole.Star:
                                OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "がワープ先にいてワープできない！");
                                break;
                            default:
                                // bx - 2x, by - 2y is the player's old square, cleared before the
                                // position changes.
                                clearChip(bx - x * 2, by - y * 2);
                                youX = bx;
                                youY = by;
                                //ワープ先にnextあったらワープしてそのまま進む
                                if (field[bx, by].Chip.Role == ChipRole.Next)
                                {
                                    // With the player already on the Next square, move takes no
                                    // step and goes straight to its Next branch, climbing a floor;
                                    // the return skips the enemy turn below.
                                    move(bx, by);
                                    return;
                                }
                                //他のアイテムを拾うなら獲得
                                else if (field[bx, by].Chip.Role != ChipRole.Empty)
                                {
                                    OnItemGet(field[bx, by].Chip.Role);
                                    OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "を手に入れた！");
                                    clearChip(bx, by);
                                }
                                showPlayer();
                                break;
                        }
                    }
                    else
                    {
                        OnHistory("そこへワープする事はできない！");
                    }
                    break;
                case ChipRole.Matsu:
                    OnHistory("しかしこれをどう使えと！");
                    break;
                case ChipRole.Change:
                    // Swaps places with the first non-Empty chip on the ray, whatever its role, so
                    // that chip ends up on the player's old square.
                    for (; ifInField(bx, by); bx += x, by += y)
                    {
                        if (field[bx, by].Chip.Role != ChipRole.Empty)
                        {
                            OnHistory(Chip.getItemName(field[bx, by].Chip.Role) + "と俺の位置を入れ替えた！");
                            exchangeChip(bx, by, youX, youY);
                            youX = bx;
                            youY = by;
                            showPlayer();
                            count = 1;
                            break;
                        }
                    }
                    if (count == 0)
                    {
                        OnHistory("しかし入れ替え対象がなかった！");
                    }
                    break;
                default:
                    break;
            }
            // Enemies act after every item use while the game goes on; nowPlay can fall here only
            // through the Ice case, and then game listeners receive "exit".
            if (nowPlay)
            {
                action();
            }
            else
            {
                OnGame("exit");
            }
        }


        /// <summary>
        /// 敵が主人公へ向かう最初の一歩を経路探索で求める
        /// </summary>
        /// <param name="role"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private PASS searchPass(ChipRole role, int x, int y)
        {
            // run records, for each reached square, the direction used to enter it; the enemy's
            // own square is marked Start so it is never entered again.
            PASS[,] run = new PASS[fieldsize_x, fieldsize_y];
            // Candidate steps kept sorted by getCost, so the cheapest one is always at index 0.
            List<passSet> ps = new List<passSet>();
            run[x, y] = PASS.Start;
            // Seeds the queue with the first steps out of the enemy's square; the seed's own To is
            // None.
            addPass(ref ps, ref run, role, new passSet(PASS.None, x, y, youX, youY, 0, role));

            bool found = false;
            // Ends when the player's square is reached or no candidate is left; then None is
            // returned and the enemy stays put.
            while (!found && ps.Count != 0)
            {
                // setFrom marks the candidate's destination if still unvisited; a candidate whose
                // square a cheaper one already claimed is dropped.
                if (setFrom(ref run, ps[0]))
                {
                    if (run[youX, youY] != PASS.None)
                    {
                        found = true;
                    }
                    else
                    {
                        //今動いた場所の隣が動ける場所だったら、次のPassを考慮する為に待ち行列に登録。
                        passSet tmp = ps[0];
                        ps.RemoveAt(0);
                        addPass(ref ps, ref run, role, tmp);
                        
                    }
                }
                else
                {
                    ps.RemoveAt(0);
                }
            }


            if (found)
            {
                PASS result = PASS.None;
                int rx = youX, ry = youY;


                // Walks back from the player to the enemy by stepping against each recorded
                // direction; the last direction read is the enemy's first step.
                while (x != rx || y != ry)
                {
                    result = run[rx, ry];

                    passSet.changeValueBack(ref rx, ref ry, result);
                }

                return result;
            }
            return PASS.None;
        }


        /// <summary>
        /// 移動可能な経路候補を追加する
        /// </summary>
        /// <param name="ps"></param>
        /// <param name="map"></param>
        /// <param name="role"></param>
        /// <param name="item"></param>
        private void addPass(ref List<passSet> ps, ref PASS[,] map, ChipRole role, passSet item)
        {

            // Diagonal steps apply only to Cross and Star, the four straight ones only to Plus and
            // Star, so Star may step in all eight directions.
            foreach (PASS to in new PASS[]{PASS.XpYp, PASS.XmYp, PASS.XpYm, PASS.XmYm})
            {
                if (role == ChipRole.Cross || role == ChipRole.Star)
                {
                    // The item's own To is applied first to get the square it leads to; new
                    // candidates leave from there and carry its cost.
                    int x = item.PosX, y = item.PosY;
                    passSet.changeValue(ref x, ref y, item.To);
                    passSet ps2 = new passSet(
                        to,
                        x,
                        y,
                        youX,
                        youY,
                        item.Cost,role);
                    if (getPassEnable(ref map, ps2))
                    {
                        insertPass(ref ps, ps2);
                    }
                }
            }
            foreach (PASS to in new PASS[] {PASS.Yp,PASS.Ym, PASS.Xp,PASS.Xm })
            {
                if(role ==ChipRole.Plus ||role ==ChipRole.Star)
                {
                    int x = item.PosX, y = item.PosY;
                    passSet.changeValue(ref x, ref y, item.To);
                    passSet ps2 = new passSet(
                        to,
                        x,
                        y,
                        youX,
                        youY,
                        item.Cost,role);
                    if (getPassEnable(ref map, ps2))
                    {
                        insertPass(ref ps, ps2);
                    }
                }
            }

        }


        /// <summary>
        /// コスト順にリストへ挿入する
        /// </summary>
        /// <param name="ps"></param>
        /// <param name="item"></param>
        private void insertPass(ref List<passSet> ps, passSet item)
        {
            // Inserts before the first strictly larger cost, so equal costs keep arrival order:
            // costs 2,3,3,5 plus a new 3 become 2,3,3,3,5 with the new one fourth.
            for (int loop = 0; loop < ps.Count; loop++)
            {
                if (item.getCost() < ps[loop].getCost())
                {
                    ps.Insert(loop, item);
                    return;
                }
            }
            ps.Add(item);
        }


        private bool getPassEnable(ref PASS[,] map, passSet p)
        {
            // A candidate is usable when its destination lies on the board, is unvisited and is
            // not Next, Rock, Metal or an enemy; Ice, items and the player's Empty square are
            // passable.
            int x = p.PosX, y = p.PosY;
            passSet.changeValue(ref x, ref y, p.To);
            return x >= 0 && x < fieldsize_x && y >= 0 && y < fieldsize_y && 
                    field[x, y].Chip.Role != ChipRole.Next &&
                    field[x, y].Chip.Role != ChipRole.Rock &&
                    field[x, y].Chip.Role != ChipRole.Metal &&
                    field[x, y].Chip.Role != ChipRole.Plus &&
                    field[x, y].Chip.Role != ChipRole.Cross &&
                    field[x, y].Chip.Role != ChipRole.Star &&
                    map[x, y] == PASS.None;

            //ice超えられる
        }

        private bool setFrom(ref PASS[,] map, passSet p)
        {
            int x = p.PosX, y = p.PosY;
            passSet.changeValue(ref x, ref y, p.To);

            // First claim wins: the direction is written only into a still-unvisited square.
            if (map[x, y] == PASS.None)
            {
                map[x, y] = p.To;
                return true;
            }
            return false;
        }

        #endregion









        #region 共通処理


        /// <summary>
        /// 冒険をあきらめる
        /// </summary>
        public void giveUp()
        {
            // Pumps window messages until the turn in progress has reopened input, so the
            // surrender is logged after that turn finishes.
            while (!allowFieldClickEvent)
            {
                System.Windows.Forms.Application.DoEvents();
            }
            OnHistory("俺は冒険をあきらめた！");
            nowPlay = false;
            OnGame("exit");
        }


        /// <summary>
        /// フィールドを枠付きの文字列で出力する
        /// </summary>
        /// <returns></returns>
        public string outputField()
        {
            // Frames the board in box-drawing characters using each button's Text, so the player
            // face appears; top and bottom lines hold 15 dashes, rows end in CR LF and the last
            // line has none.
            string output = "┌";
            for (int i = 0; i < fieldsize_x; i++)
            {
                output += "─";
            }
            output += "┐\r\n";
            for (int y = 0; y < fieldsize_y; y++)
            {
                output += "│";
                for (int x = 0; x < fieldsize_x; x++)
                {
                    output += field[x, y].Text;
                }
                output += "│\r\n";
            }
            output += "└";
            for (int i = 0; i < fieldsize_x; i++)
            {
                output += "─";
            }
            output += "┘";
            return output;
        }
        
        
        /// <summary>
        /// マスを空にする
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void clearChip(int x, int y)
        {
            // Resets a square to the default Empty chip and its tooltip.
            field[x, y].Chip = new Chip(mapRule.defaultEmptyFace, ChipRole.Empty, mapRule.defaultIntroduction);
            tooltip.SetToolTip(field[x, y], field[x, y].Chip.Intro);
        }

        private bool ifInField(int x, int y)
        {
            // True only for 0 ≤ x < 15 and 0 ≤ y < 10.
            return x >= 0 && x < fieldsize_x && y >= 0 && y < fieldsize_y;
        }


        private bool outCheck()
        {
            // The player has lost when an enemy chip occupies the player's square.
            switch (field[youX, youY].Chip.Role)
            {
                case ChipRole.Plus:
                case ChipRole.Cross:
                case ChipRole.Star:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// 指定マスへ向かって一マスずつ移動する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void move(int x, int y)
        {
            // Steps one square at a time, changing x and y together, so a target in the same row,
            // column or diagonal is followed exactly; e.g. from (1,1) to (4,4) it visits (2,2),
            // (3,3), (4,4).
            int nx = youX, ny = youY;
            bool endFlag = false;
            do
            {
                if (nx < x)         { nx++; }
                else if (nx > x)    { nx--; }
                if (ny < y)         { ny++; }
                else if (ny > y)    { ny--; }

                // Only steps onto Empty or item squares count as acted and give the enemies a
                // turn.
                bool acted = false;
                //行動阻害の場合は先読みしない
                if (!stun && ifOutFuture(nx, ny))
                {
                    break;
                }
                // The walk looks at the square it is about to enter before anything moves.
                switch (field[nx, ny].Chip.Role)
                {
                    case ChipRole.Empty:
                        // The old square gets its chip's face back, the player advances and the
                        // walk continues.
                        field[youX, youY].Text = field[youX, youY].Chip.Face;
                        tooltip.SetToolTip(field[youX, youY], field[youX, youY].Chip.Intro);
                        youX = nx;
                        youY = ny;
                        showPlayer();
                        acted = true;
                        break;
                    // Walls and enemies end the walk without a step or an enemy turn.
                    case ChipRole.Rock:
                    case ChipRole.Metal:
                    case ChipRole.Plus:
                    case ChipRole.Cross:
                    case ChipRole.Star:
                        endFlag = true;
                        break;
                    // Next climbs a floor and ends the walk without an enemy turn; a new board is
                    // built only while the floor is at most MaxFloor, otherwise afterAct reports
                    // the win.
                    case ChipRole.Next:
                        field[youX, youY].Text = field[youX, youY].Chip.Face;
                        youX = nx;
                        youY = ny;
                        showPlayer();
                        endFlag = true;

                        nowFloor++;
                        timestop = false;
                        OnHistory("俺は" + nowFloor + "階へ進んだ！");
                        if (nowFloor <= rule.MaxFloor)
                        {
                            youX = rule.StartX;
                            youY = rule.StartY;
                            createNewStage();
                        }
                        break;
                    // Any other chip is an item: it is collected, its square is cleared and the
                    // player moves onto it, and the walk ends after the enemy turn.
                    default:
                        field[youX, youY].Text = field[youX, youY].Chip.Face;
                        tooltip.SetToolTip(field[youX, youY], field[youX, youY].Chip.Intro);
                        OnItemGet(field[nx, ny].Chip.Role);
                        OnHistory("俺は" + Chip.getItemName(field[nx, ny].Chip.Role) + "を手に入れた！");
                        clearChip(nx, ny);
                        youX = nx;
                        youY = ny;
                        showPlayer();
                        endFlag = true;
                        acted = true;
                        break;
                }
                // Each real step gives the enemies one turn, so a three-square walk lets them act
                // three times; the walk stops as soon as one reaches the player.
                if (acted)
                {
                    action();
                    if (outCheck())
                    {
                        endFlag = true;
                    }
                }
            } while (nowPlay && !endFlag && (nx != x || ny != y));
        }

        private void action()
        {
            // Time stop freezes every enemy.
            if (timestop)
            {
                return;
            }
            int nx, ny;
            // done marks squares an enemy moved into this turn, so an enemy moving right or down
            // is not moved again when the row-major scan reaches it; e.g. one moving from (3,2) to
            // (4,2) is skipped at (4,2).
            bool[,] done = new bool[fieldsize_x, fieldsize_y];
            for (int y = 0; y < fieldsize_y; y++)
            {
                for (int x = 0; x < fieldsize_x; x++)
                {
                    if (!done[x, y])
                    {
                        PASS action;
                        nx = x;
                        ny = y;
                        switch (field[x, y].Chip.Role)
                        {
                            case ChipRole.Plus:
                            case ChipRole.Cross:
                            case ChipRole.Star:
                                // Each enemy plans its path on the board as left by the enemies
                                // already moved this turn.
                                action = searchPass(field[x, y].Chip.Role, x, y);
                                if (action != PASS.None)
                                {
                                    passSet.changeValue(ref nx, ref ny, action);
                                    // Ice is passable for planning but blocks the actual step, so
                                    // an enemy whose first step is Ice waits.
                                    if (field[nx, ny].Chip.Role != ChipRole.Ice)
                                    {
                                        if (field[nx, ny].Chip.Role != ChipRole.Empty)
                                        {
                                            OnHistory(Chip.getItemName(field[x, y].Chip.Role) + "は" + Chip.getItemName(field[nx, ny].Chip.Role) + "を踏み潰した！");
                                        }
                                        // Swap then clear: the enemy moves on, and any item that
                                        // stood on the target square is destroyed rather than left
                                        // behind.
                                        exchangeChip(x, y, nx, ny);
                                        clearChip(x, y);
                                        done[nx, ny] = true;
                                    }
                                }
                                break;
                        }
                        // Stops the turn as soon as any enemy stands on the player's square.
                        if (outCheck())
                        {
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 移動先が敵の攻撃範囲にあり、移動を中止するかどうか
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool ifOutFuture(int x, int y)
        {
            // No warning when stepping onto Next or while time is stopped.
            if (field[x, y].Chip.Role != ChipRole.Next && !timestop)
            {
                int bx, by;
                for (int i = 0; i < 9; i++)
                {
                    // i covers the 3 by 3 block around the target: i % 3 gives the column offset
                    // −1 to 1 and i / 3 the row offset, so i 0 is the upper-left neighbour and 4
                    // the target itself.
                    bx = x - 1 + i % 3;
                    by = y - 1 + i / 3;
                    if (bx >= 0 && bx < fieldsize_x && by >= 0 && by < fieldsize_y)
                    {
                        // Corners are threatened only by Cross and Star, edge neighbours only by
                        // Plus and Star, and the target itself by any enemy; the first threat
                        // found decides, so the player is asked at most once per step.
                        switch (i)
                        {
                            case 0:
                            case 2:
                            case 6:
                            case 8:
                                if (field[bx, by].Chip.Role == ChipRole.Cross || field[bx, by].Chip.Role == ChipRole.Star)
                                {
                                    // True, meaning stop the walk, only when the player declines.
                                    return !outAlert();
                                }
                                break;
                            case 1:
                            case 3:
                            case 5:
                            case 7:
                                if (field[bx, by].Chip.Role == ChipRole.Plus || field[bx, by].Chip.Role == ChipRole.Star)
                                {
                                    return !outAlert();
                                }
                                break;
                            case 4:
                                if (field[bx, by].Chip.Role == ChipRole.Plus || field[bx, by].Chip.Role == ChipRole.Cross || field[bx, by].Chip.Role == ChipRole.Star)
                                {
                                    return !outAlert();
                                }
                                break;
                        }
                    }
                }
            }
            return false;
        }

        private bool outAlert()
        {
            // OK continues the move; Cancel makes ifOutFuture stop the walk.
            if (safeAlert)
            {
                return MessageBox.Show("そこは危険だ。移動を続行して良いのか？",AppInfo.Title, MessageBoxButtons.OKCancel) == DialogResult.OK;
            }
            return true;
        }


        private void exchangeChip(int x, int y, int tx, int ty)
        {
            // Swaps the two chips and refreshes both tooltips; the player coordinates are left for
            // the caller to update.
            Chip chip = field[x, y].Chip;
            field[x, y].Chip = field[tx, ty].Chip;
            field[tx, ty].Chip = chip;
            tooltip.SetToolTip(field[x, y], field[x, y].Chip.Intro);
            tooltip.SetToolTip(field[tx, ty], field[tx, ty].Chip.Intro);
        }

        #endregion

    }
}
