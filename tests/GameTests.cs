/*
 * Tests the whole game flow through the form: the shipped map, movement stopped by a rock, stairs
 * up to the last floor, and a monster ending the game.
 */
using System.Drawing;
using WindowsApplication1.Code;
using Xunit;

public class GameTests : GameTest
{
    [Fact]
    public void NewGameButtonStartsTheShippedMap()
    {
        Find<System.Windows.Forms.Button>("newGameButton").PerformClick();
        Assert.True(zone.NowPlay);
        Assert.Equal(new[] { "start" }, games);
        Assert.Equal("俺", Square(0, 0).Text);
        Assert.Equal("階", Square(14, 9).Text);
        Assert.Equal(Color.FromArgb(239, 223, 175).ToArgb(), Square(0, 0).BackColor.ToArgb());
        Assert.Equal(Color.FromArgb(223, 207, 159).ToArgb(), Square(1, 0).BackColor.ToArgb());
    }

    [Fact]
    public void MoveStopsAtARockAndAClickOffTheLinesDoesNothing()
    {
        Start(5, At(ChipRole.Rock, "＠", 3, 3));
        // (5,5) lies on the diagonal from (0,0), so the player walks along it until the rock at
        // (3,3) stops them at (2,2).
        Square(5, 5).PerformClick();
        Assert.Equal("俺", Square(2, 2).Text);
        Assert.Equal("＠", Square(3, 3).Text);
        string field = zone.outputField();
        // (4,3) is on no straight or diagonal line from (2,2), so the field text stays the same.
        Square(4, 3).PerformClick();
        Assert.Equal(field, zone.outputField());
    }

    [Fact]
    public void StairsLeadUpAndTheLastFloorEndsTheGame()
    {
        // The rock's begin and end floor are both 2, so it appears only on floor 2.
        Start(3, At(ChipRole.Next, "階", 1, 0), At(ChipRole.Rock, "＠", 5, 5, 2, 2));
        Square(1, 0).PerformClick();
        Assert.Equal("俺", Square(0, 0).Text);
        Assert.Equal("＠", Square(5, 5).Text);
        Assert.True(zone.NowPlay);
        // With maxFloor 3, the second stairs, from floor 2 to floor 3, end the game and raise
        // "exit".
        Square(1, 0).PerformClick();
        Assert.False(zone.NowPlay);
        Assert.Equal(new[] { "start", "exit" }, games);
    }

    [Fact]
    public void AMonsterReachingOreEndsTheGame()
    {
        Start(5, At(ChipRole.Plus, "十", 2, 0));
        // The warning is off so that no message box interrupts the step.
        zone.SafeAlert = false;
        Square(1, 0).PerformClick();
        // The monster ends on the square the player stepped onto, and the game is over.
        Assert.Equal("十", Square(1, 0).Text);
        Assert.False(zone.NowPlay);
        Assert.Equal(new[] { "start", "exit" }, games);
    }
}
