/*
 * Checks the map rules: linear frequency across floors, forced chips taking precedence over random
 * ones, a monster pathing round a wall, and ice blocking a monster.
 */
using System.Linq;
using WindowsApplication1;
using WindowsApplication1.Code;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void MapLinearFrequencyRunsBetweenItsFloors()
    {
        mapLinear rock = new mapLinear("＠", ChipRole.Rock, "", 1000, 3000, 2, 4);
        // From 1000 on floor 2 to 3000 on floor 4, the frequency rises 1000 per floor and is 0
        // outside floors 2..4.
        Assert.Equal(new[] { 0, 1000, 2000, 3000, 0 }, new[] { 1, 2, 3, 4, 5 }.Select(f => rock.getFrequency(f, 0, 0, 0)));
        // The frequency of 250000 on floor 2 comes out as freq_max.
        Assert.Equal(MyGameZone.freq_max, new mapLinear("＠", ChipRole.Rock, "", 50000, 250000, 1, 2).getFrequency(2, 0, 0, 0));
    }

    [Fact]
    public void AForcedChipWinsOverRandomOnes()
    {
        // Rock at maximum frequency fills the free squares, yet the forced stairs keep (3,3) and
        // the start square still holds the player.
        Start(5, new mapLinear("＠", ChipRole.Rock, "", MyGameZone.freq_max, MyGameZone.freq_max, 1, 99), At(ChipRole.Next, "階", 3, 3));
        Assert.Equal("階", Square(3, 3).Text);
        Assert.Equal("＠", Square(4, 4).Text);
        Assert.Equal("俺", Square(0, 0).Text);
    }

    [Fact]
    public void AMonsterFindsItsWayRoundAWall()
    {
        Start(5, At(ChipRole.Metal, "＃", 0, 1), At(ChipRole.Plus, "十", 0, 2));
        Square(0, 0).PerformClick();
        // The wall at (0,1) blocks the straight route, so the monster goes from (0,2) to (1,2) and
        // then to (1,1).
        Assert.Equal("十", Square(1, 2).Text);
        Square(0, 0).PerformClick();
        Assert.Equal("十", Square(1, 1).Text);
    }

    [Fact]
    public void IceStopsAMonster()
    {
        Start(5, At(ChipRole.Plus, "十", 2, 0));
        // Calling playing directly with Ice at offset (1,0) puts ice between the player and the
        // monster.
        zone.playing(ChipRole.Ice, 1, 0);
        Square(0, 0).PerformClick();
        Assert.Equal("Δ", Square(1, 0).Text);
        Assert.Equal("十", Square(2, 0).Text);
        Assert.True(zone.NowPlay);
    }
}
