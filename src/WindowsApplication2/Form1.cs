/*
 * Hosts the game field and drives it from the UI. A new game reads map.xml into a mapRule and
 * starts a stage seeded from the tick count. Items picked up arrive through the field's itemGet
 * event, and a 3x3 pad built in the constructor spends the selected item in a direction or on the
 * player. The history event appends lines to the history list, and the game event enables the
 * give-up button only while its text is "start". The pad must exist before
 * itemList_SelectedIndexChanged runs, because that method sets each pad button's Enabled from the
 * selected item's usage.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using WindowsApplication1.Code;

namespace WindowsApplication2
{
    /// <summary>
    ///  俺の冒険のメイン画面
    /// </summary>
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.gameZone = new WindowsApplication1.MyGameZone();
            this.newGameButton = new System.Windows.Forms.Button();
            this.itemList = new System.Windows.Forms.ListBox();
            this.itemIntroLabel = new System.Windows.Forms.Label();
            this.giveUpButton = new System.Windows.Forms.Button();
            this.safeAlertCheck = new System.Windows.Forms.CheckBox();
            this.copyButton = new System.Windows.Forms.Button();
            this.historyList = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // gameZone
            // 
            this.gameZone.Location = new System.Drawing.Point(12, 12);
            this.gameZone.Name = "gameZone";
            this.gameZone.Size = new System.Drawing.Size(300, 200);
            this.gameZone.TabIndex = 0;
            // 
            // newGameButton
            // 
            this.newGameButton.Location = new System.Drawing.Point(330, 12);
            this.newGameButton.Name = "newGameButton";
            this.newGameButton.Size = new System.Drawing.Size(130, 23);
            this.newGameButton.TabIndex = 1;
            this.newGameButton.Text = "新しいゲーム";
            this.newGameButton.UseVisualStyleBackColor = true;
            this.newGameButton.Click += new System.EventHandler(this.newGameButton_Click);
            // 
            // itemList
            // 
            this.itemList.FormattingEnabled = true;
            this.itemList.ItemHeight = 12;
            this.itemList.Location = new System.Drawing.Point(12, 224);
            this.itemList.Name = "itemList";
            this.itemList.Size = new System.Drawing.Size(150, 100);
            this.itemList.TabIndex = 2;
            this.itemList.SelectedIndexChanged += new System.EventHandler(this.itemList_SelectedIndexChanged);
            this.itemList.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.itemList_Format);
            // 
            // itemIntroLabel
            // 
            this.itemIntroLabel.Location = new System.Drawing.Point(170, 224);
            this.itemIntroLabel.Name = "itemIntroLabel";
            this.itemIntroLabel.Size = new System.Drawing.Size(200, 100);
            this.itemIntroLabel.TabIndex = 3;
            // 
            // giveUpButton
            // 
            this.giveUpButton.Enabled = false;
            this.giveUpButton.Location = new System.Drawing.Point(330, 41);
            this.giveUpButton.Name = "giveUpButton";
            this.giveUpButton.Size = new System.Drawing.Size(130, 23);
            this.giveUpButton.TabIndex = 4;
            this.giveUpButton.Text = "あきらめる";
            this.giveUpButton.UseVisualStyleBackColor = true;
            this.giveUpButton.Click += new System.EventHandler(this.giveUpButton_Click);
            // 
            // safeAlertCheck
            // 
            this.safeAlertCheck.Checked = true;
            this.safeAlertCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.safeAlertCheck.Location = new System.Drawing.Point(330, 70);
            this.safeAlertCheck.Name = "safeAlertCheck";
            this.safeAlertCheck.Size = new System.Drawing.Size(200, 20);
            this.safeAlertCheck.TabIndex = 5;
            this.safeAlertCheck.Text = "危険な場所で警告する";
            this.safeAlertCheck.UseVisualStyleBackColor = true;
            this.safeAlertCheck.CheckedChanged += new System.EventHandler(this.safeAlertCheck_CheckedChanged);
            // 
            // copyButton
            // 
            this.copyButton.Location = new System.Drawing.Point(330, 96);
            this.copyButton.Name = "copyButton";
            this.copyButton.Size = new System.Drawing.Size(130, 23);
            this.copyButton.TabIndex = 6;
            this.copyButton.Text = "フィールドをコピー";
            this.copyButton.UseVisualStyleBackColor = true;
            this.copyButton.Click += new System.EventHandler(this.copyButton_Click);
            // 
            // historyList
            // 
            this.historyList.FormattingEnabled = true;
            this.historyList.ItemHeight = 12;
            this.historyList.Location = new System.Drawing.Point(12, 332);
            this.historyList.Name = "historyList";
            this.historyList.Size = new System.Drawing.Size(536, 88);
            this.historyList.TabIndex = 7;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 430);
            this.Controls.Add(this.historyList);
            this.Controls.Add(this.copyButton);
            this.Controls.Add(this.safeAlertCheck);
            this.Controls.Add(this.giveUpButton);
            this.Controls.Add(this.itemIntroLabel);
            this.Controls.Add(this.itemList);
            this.Controls.Add(this.newGameButton);
            this.Controls.Add(this.gameZone);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ResumeLayout(false);

        }

        #endregion

        private WindowsApplication1.MyGameZone gameZone;
        private System.Windows.Forms.Button newGameButton;
        private System.Windows.Forms.ListBox itemList;
        private System.Windows.Forms.Label itemIntroLabel;
        private System.Windows.Forms.Button giveUpButton;
        private System.Windows.Forms.CheckBox safeAlertCheck;
        private System.Windows.Forms.Button copyButton;
        private System.Windows.Forms.ListBox historyList;

        /// <summary>
        /// Indexed [x, y], and each button's Tag holds the offset (x-1, y-1), so the centre is
        /// (0,0) and the top-left is (-1,-1); the names "pad"+x+y, such as "pad21", are what the
        /// tests look up.
        /// </summary>
        private Button[,] pad;          //道具を使う方向のボタン（中央は自分に使う）


        public Form1()
        {
            InitializeComponent();
            this.Text = AppInfo.Title;

            // Read row by row at index y*3+x; for x=2, y=1 that is index 5, "→", with Tag (1,0).
            string[] padText = { "↖", "↑", "↗", "←", "使う", "→", "↙", "↓", "↘" };
            pad = new Button[3, 3];
            for (int y = 0; y < 3; y++)
            {
                for (int x = 0; x < 3; x++)
                {
                    pad[x, y] = new Button();
                    pad[x, y].Parent = this;
                    pad[x, y].Name = "pad" + x + y;
                    pad[x, y].Text = padText[y * 3 + x];
                    pad[x, y].Tag = new Point(x - 1, y - 1);
                    pad[x, y].Size = new Size(45, 30);
                    // Each button takes a 45x30 cell to the right of the item intro label, with
                    // the top row level with the label's top.
                    pad[x, y].Location = new Point(itemIntroLabel.Right + 10 + 45 * x, itemIntroLabel.Top + 30 * y);
                    pad[x, y].Click += new EventHandler(pad_Click);
                }
            }
            // Runs once with nothing selected, so all nine pad buttons start disabled.
            itemList_SelectedIndexChanged(itemList, EventArgs.Empty);
            gameZone.itemGet += new WindowsApplication1.MyGameZone.ItemGetEventHandler(gameZone_itemGet);
            gameZone.history += new WindowsApplication1.MyGameZone.HistoryEventHandler(gameZone_history);
            gameZone.game += new WindowsApplication1.MyGameZone.GameEventHandler(gameZone_game);
        }


        /// <summary>
        /// exe と同じ場所にある map.xml からマップの規則を作る
        /// </summary>
        private mapRule loadMap()
        {
            mapInfo info;
            // File.OpenRead throws if map.xml is missing, and Deserialize throws if it is
            // malformed; nothing here catches either, so the new-game click fails.
            using (FileStream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "map.xml")))
            {
                info = (mapInfo)new XmlSerializer(typeof(mapInfo)).Deserialize(stream);
            }
            mapRule rule = new mapRule(info.Title, info.StartX, info.StartY, info.MaxFloor);
            foreach (chipInfo c in info.Chips)
            {
                // Forced chips sit at the fixed position FPX/FPY; the others use Per1 and Per2, a
                // frequency that the rule tests show running linearly from BeginFloor to EndFloor.
                if (c.Force)
                {
                    rule.addChip(new mapForcePos(c.Face, c.Role, c.Intro, c.FPX, c.FPY, c.BeginFloor, c.EndFloor));
                }
                else
                {
                    rule.addChip(new mapLinear(c.Face, c.Role, c.Intro, c.Per1, c.Per2, c.BeginFloor, c.EndFloor));
                }
            }
            foreach (colorInfo c in info.Colors)
            {
                // Each colour entry gives a floor range and four RGB triples, each packed as
                // opaque ARGB.
                rule.addColor(new mapColor(c.begin, c.end, argb(c.c1r, c.c1g, c.c1b), argb(c.c2r, c.c2g, c.c2b), argb(c.sr, c.sg, c.sb), argb(c.tr, c.tg, c.tb)));
            }
            return rule;
        }

        /// <summary>
        /// 不透明な色を mapColor の形式にする
        /// </summary>
        private static uint argb(int r, int g, int b)
        {
            // Alpha is always 255, so (239, 223, 175) becomes 0xFFEFDFAF; Color.FromArgb throws if
            // a component is outside 0..255.
            return (uint)Color.FromArgb(r, g, b).ToArgb();
        }


        private void newGameButton_Click(object sender, EventArgs e)
        {
            // Clearing first keeps the previous game's items from carrying over, and the refresh
            // disables the pad again.
            itemList.Items.Clear();
            itemList_SelectedIndexChanged(itemList, EventArgs.Empty);
            // The seed comes from Environment.TickCount, so the random layout varies between
            // clicks.
            gameZone.startNewStage(loadMap(), Environment.TickCount);
        }


        /// <summary>
        /// 拾った道具を持ち物に加える
        /// </summary>
        private void gameZone_itemGet(ChipRole role)
        {
            // The ChipRole itself is stored; itemList_Format supplies the displayed name.
            itemList.Items.Add(role);
        }

        private void itemList_Format(object sender, ListControlConvertEventArgs e)
        {
            // Only the display text changes, so Items still holds ChipRole values that the
            // selection handler and pad_Click cast back.
            e.Value = Chip.getItemName((ChipRole)e.ListItem);
        }

        /// <summary>
        /// 選んだ道具の説明を出し、その使い方に合うボタンだけを押せるようにする
        /// </summary>
        private void itemList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ItemUsage usage = ItemUsage.Unable;
            itemIntroLabel.Text = "";
            if (itemList.SelectedIndex >= 0)
            {
                ChipRole role = (ChipRole)itemList.SelectedItem;
                usage = Chip.getItemUsage(role);
                itemIntroLabel.Text = Chip.getItemIntro(role);
            }
            for (int y = 0; y < 3; y++)
            {
                for (int x = 0; x < 3; x++)
                {
                    // The centre button is enabled only for Mine, and the other eight only for
                    // Around; Unable, the default when nothing is selected, disables all nine.
                    pad[x, y].Enabled = (x == 1 && y == 1) ? usage == ItemUsage.Mine : usage == ItemUsage.Around;
                }
            }
        }

        /// <summary>
        /// 選んだ道具をボタンの方向へ使い、持ち物から外す
        /// </summary>
        private void pad_Click(object sender, EventArgs e)
        {
            // With no game running the click is ignored, and the item stays in the list.
            if (!gameZone.NowPlay)
            {
                return;
            }
            // Pad buttons are enabled only while an item with Mine or Around usage is selected,
            // which keeps index at 0 or above here.
            int index = itemList.SelectedIndex;
            ChipRole role = (ChipRole)itemList.Items[index];
            Point d = (Point)((Button)sender).Tag;
            // The item is removed and the pad refreshed before playing runs, so items that itemGet
            // adds during the move join a list that no longer holds the spent one.
            itemList.Items.RemoveAt(index);
            itemList_SelectedIndexChanged(itemList, EventArgs.Empty);
            gameZone.playing(role, d.X, d.Y);
        }


        /// <summary>
        /// 冒険の出来事を履歴に加え、最新の行を見せる
        /// </summary>
        private void gameZone_history(WindowsApplication1.History h)
        {
            historyList.Items.Add(h.floor + "階 " + h.text);
            // Scrolls so the newest line is visible.
            historyList.TopIndex = historyList.Items.Count - 1;
        }

        /// <summary>
        /// あきらめるのはゲーム中だけ（giveUp は入力を待つので、ゲーム外では戻らない）
        /// </summary>
        private void gameZone_game(string text)
        {
            // Any other text, such as "exit", disables the button.
            giveUpButton.Enabled = (text == "start");
        }

        private void giveUpButton_Click(object sender, EventArgs e)
        {
            gameZone.giveUp();
        }

        private void safeAlertCheck_CheckedChanged(object sender, EventArgs e)
        {
            gameZone.SafeAlert = safeAlertCheck.Checked;
        }

        private void copyButton_Click(object sender, EventArgs e)
        {
            // Puts the field's text form on the clipboard; the tests show it begins with a "┌"
            // frame.
            Clipboard.SetText(gameZone.outputField());
        }
    }
}
