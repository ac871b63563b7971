/*
 * Drives the item list and the direction pad. The tests cover picking items up and spending them
 * through the pad. They also check that the pad is ignored when no game runs, and that pad buttons
 * are enabled by the selected item's usage.
 */
using System.Linq;
using System.Windows.Forms;
using WindowsApplication1.Code;
using Xunit;

public class ItemTests : GameTest
{
    private ListBox Items
    {
        get { return Find<ListBox>("itemList"); }
    }

    private string[] ItemNames()
    {
        // GetItemText goes through itemList_Format, so these are the displayed names rather than
        // ChipRole values.
        return Items.Items.Cast<object>().Select(Items.GetItemText).ToArray();
    }

    [Fact]
    public void WalkingOntoAnItemPutsItsNameInTheList()
    {
        Start(5, At(ChipRole.Rockbreak, "ツ", 1, 0));
        Square(1, 0).PerformClick();
        Assert.Equal(new[] { "つるはし" }, ItemNames());
    }

    [Fact]
    public void AnAroundItemIsUsedInTheDirectionOfItsButton()
    {
        Start(5, At(ChipRole.Rockbreak, "ツ", 1, 0), At(ChipRole.Rock, "＠", 2, 0));
        Square(1, 0).PerformClick();
        Items.SelectedIndex = 0;
        // pad21 is x=2, y=1, the "→" button with offset (1,0), aimed at the rock at (2,0).
        Find<Button>("pad21").PerformClick();
        Assert.Equal("　", Square(2, 0).Text);
        Assert.Empty(ItemNames());
    }

    [Fact]
    public void AMineItemIsUsedOnOre()
    {
        Start(5, At(ChipRole.Vacuum, "吸", 1, 0), At(ChipRole.Fire, "溶", 5, 5), At(ChipRole.Ice, "氷", 7, 7));
        Square(1, 0).PerformClick();
        Items.SelectedIndex = 0;
        // pad11 is the centre button, which uses the item on the player.
        Find<Button>("pad11").PerformClick();
        // The vacuum gathers the fire and ice items from elsewhere on the floor into the list in
        // this order, and empties their squares.
        Assert.Equal(new[] { "溶接花火", "氷の塊" }, ItemNames());
        Assert.Equal("　", Square(5, 5).Text);
        Assert.Equal("　", Square(7, 7).Text);
    }

    [Fact]
    public void WithNoGameOnAnItemStays()
    {
        Start(5, At(ChipRole.Rockbreak, "ツ", 1, 0), At(ChipRole.Rock, "＠", 2, 0));
        Square(1, 0).PerformClick();
        zone.giveUp();
        Items.SelectedIndex = 0;
        Find<Button>("pad21").PerformClick();
        Assert.Equal("＠", Square(2, 0).Text);
        Assert.Equal(new[] { "つるはし" }, ItemNames());
    }

    [Fact]
    public void ThePadFollowsTheSelectedItemsUsage()
    {
        Start(5, At(ChipRole.Rockbreak, "ツ", 1, 0), At(ChipRole.Vacuum, "吸", 2, 0));
        Square(1, 0).PerformClick();
        Square(2, 0).PerformClick();
        // After two pickups nothing is selected, so all nine buttons are disabled.
        Assert.Equal("000000000", Pad());
        Items.SelectedIndex = 0;
        // The pickaxe has Around usage: the eight edge buttons are enabled and the centre is not.
        Assert.Equal("111101111", Pad());
        Assert.Equal(Chip.getItemIntro(ChipRole.Rockbreak), Find<Label>("itemIntroLabel").Text);
        Items.SelectedIndex = 1;
        // The vacuum has Mine usage, so only the centre button is enabled.
        Assert.Equal("000010000", Pad());
    }

    /// <summary>
    /// 方向ボタンの押せる状態を左上から順に 1/0 で並べる
    /// </summary>
    private string Pad()
    {
        // Builds nine digits in the same row-major order as padText in Form1.
        string s = "";
        for (int y = 0; y < 3; y++)
        {
            for (int x = 0; x < 3; x++)
            {
                s += Find<Button>("pad" + x + y).Enabled ? "1" : "0";
            }
        }
        return s;
    }
}
