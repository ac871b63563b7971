/*
 * Base class for the UI tests. Each test gets a shown Form1, the field control found by name, and
 * a list of every game event text. A timer closes any other open form every 50 ms and counts it in
 * boxes, so modal message boxes cannot block a test. Start builds a rule from the given chips only
 * and starts it with seed 1, and Square finds a field cell by its pixel position. Test
 * parallelization is disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WindowsApplication1;
using WindowsApplication1.Code;
using Form1 = WindowsApplication2.Form1;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Form1 を開き、出てくるメッセージボックスを閉じながらゲームを操作する
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly Form1 form = new Form1();
    protected readonly MyGameZone zone;
    protected readonly List<string> games = new List<string>();
    protected int boxes;            // 閉じたメッセージボックスの数
    private readonly Timer closer = new Timer { Interval = 50 };

    protected GameTest()
    {
        zone = Find<MyGameZone>("gameZone");
        zone.game += games.Add;
        closer.Tick += (s, e) =>
        {
            // ToList copies the open forms first, because closing a form changes
            // Application.OpenForms during the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
            {
                boxes++;
                f.Close();
            }
        };
        closer.Start();
        form.Show();
    }

    protected T Find<T>(string name) where T : Control
    {
        return (T)form.Controls.Find(name, true)[0];
    }

    /// <summary>
    /// フィールドのマス (x, y) のボタン (ExButton。端を示すダミーは Button)
    /// </summary>
    protected Button Square(int x, int y)
    {
        // Cells sit at (Width*x, Height*y), and plain Button instances are skipped; Single throws
        // unless exactly one cell matches.
        return zone.Controls.OfType<Button>().Single(b => b.GetType() != typeof(Button) && b.Left == b.Width * x && b.Top == b.Height * y);
    }

    /// <summary>
    /// 指定した要素だけを置いたマップで (0, 0) からゲームを始める
    /// </summary>
    protected void Start(int maxFloor, params mapChip[] chips)
    {
        mapRule rule = new mapRule("test", 0, 0, maxFloor);
        foreach (mapChip c in chips)
        {
            rule.addChip(c);
        }
        // The fixed seed 1 makes every layout repeatable.
        zone.startNewStage(rule, 1);
    }

    protected static mapChip At(ChipRole role, string face, int x, int y, int beginFloor = 1, int endFloor = 99)
    {
        return new mapForcePos(face, role, Chip.getItemName(role), x, y, beginFloor, endFloor);
    }

    public void Dispose()
    {
        closer.Stop();
        form.Close();
    }
}
