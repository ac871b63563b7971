/*
 * Checks the history list's lines, the give-up button's enabled state, the danger warning checkbox
 * and the clipboard copy.
 */
using System.Linq;
using System.Windows.Forms;
using WindowsApplication1.Code;
using Xunit;

public class HistoryTests : GameTest
{
    private string[] History()
    {
        return Find<ListBox>("historyList").Items.Cast<string>().ToArray();
    }

    [Fact]
    public void TheHistoryHoldsEachEventWithItsFloor()
    {
        Start(5, At(ChipRole.Next, "階", 1, 0));
        Square(1, 0).PerformClick();
        // The floor prefix "1階 " comes from gameZone_history.
        Assert.StartsWith("1階 ", History()[0]);
        Assert.EndsWith("俺の冒険が始まった！", History()[0]);
        Assert.Equal("2階 俺は2階へ進んだ！", History().Last());
    }

    [Fact]
    public void GivingUpEndsTheGame()
    {
        Button giveUp = Find<Button>("giveUpButton");
        // The button is disabled before any game, since only a "start" game event enables it.
        Assert.False(giveUp.Enabled);
        Start(5);
        giveUp.PerformClick();
        Assert.Equal("1階 俺は冒険をあきらめた！", History().Last());
        Assert.False(zone.NowPlay);
        Assert.False(giveUp.Enabled);
    }

    [Fact]
    public void TheWarningAsksOnlyWhileItIsChecked()
    {
        Start(5, At(ChipRole.Cross, "Ｘ", 2, 1));
        int asked = boxes;
        Square(1, 0).PerformClick();
        // With the Cross nearby the step counts as dangerous: exactly one warning box was closed,
        // and the player stayed at (0,0).
        Assert.Equal(asked + 1, boxes);
        Assert.Equal("俺", Square(0, 0).Text);
        Find<CheckBox>("safeAlertCheck").Checked = false;
        Square(1, 0).PerformClick();
        Assert.Equal(asked + 1, boxes);
        // With the warning unchecked no box appears, and (0,0) is now empty because the player
        // moved.
        Assert.Equal("　", Square(0, 0).Text);
    }

    [Fact]
    public void TheFieldIsCopiedToTheClipboard()
    {
        Start(5, At(ChipRole.Rock, "＠", 1, 0));
        Find<Button>("copyButton").PerformClick();
        Assert.Equal(zone.outputField(), Clipboard.GetText());
        Assert.StartsWith("┌", Clipboard.GetText());
        Assert.Contains("│俺＠　", Clipboard.GetText());
    }
}
