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
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 430);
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


        public Form1()
        {
            InitializeComponent();
            this.Text = AppInfo.Title;
        }


        /// <summary>
        /// exe と同じ場所にある map.xml からマップの規則を作る
        /// </summary>
        private mapRule loadMap()
        {
            mapInfo info;
            using (FileStream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "map.xml")))
            {
                info = (mapInfo)new XmlSerializer(typeof(mapInfo)).Deserialize(stream);
            }
            mapRule rule = new mapRule(info.Title, info.StartX, info.StartY, info.MaxFloor);
            foreach (chipInfo c in info.Chips)
            {
                WindowsApplication1.Code.ChipRole role = (WindowsApplication1.Code.ChipRole)c.Role;
                if (c.Force)
                {
                    rule.addChip(new mapForcePos(c.Face, role, c.Intro, c.FPX, c.FPY, c.BeginFloor, c.EndFloor));
                }
                else
                {
                    rule.addChip(new mapLinear(c.Face, role, c.Intro, c.Per1, c.Per2, c.BeginFloor, c.EndFloor));
                }
            }
            foreach (colorInfo c in info.Colors)
            {
                rule.addColor(new mapColor(c.begin, c.end, argb(c.c1r, c.c1g, c.c1b), argb(c.c2r, c.c2g, c.c2b), argb(c.sr, c.sg, c.sb), argb(c.tr, c.tg, c.tb)));
            }
            return rule;
        }

        /// <summary>
        /// 不透明な色を mapColor の形式にする
        /// </summary>
        private static uint argb(int r, int g, int b)
        {
            return (uint)Color.FromArgb(r, g, b).ToArgb();
        }


        private void newGameButton_Click(object sender, EventArgs e)
        {
            gameZone.startNewStage(loadMap(), Environment.TickCount);
        }
    }
}
