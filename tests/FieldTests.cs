/*
 * Tests the insect field: where pits appear and how far apart, digging with the shovel, grass
 * regrowth, the hover outline, travel and camera moves between home and the field, zoom limits,
 * pit respawn, and a box that blocks digging. Each test starts its own game process and usually
 * sends Game.Play and Game.TakeShovel first. Tile positions come back through Game.Cells, which
 * parses "(x, y)=Tile" pairs. Counters come back through Game.Number, which reads the last printed
 * value of a text.
 */
using System.Linq;
using Xunit;

public class FieldTests
{
    [Fact]
    public void TwoPitsWithInsectsDugGiveTwoAndASpentCellGivesNothing()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        game.Send(Game.TakeShovel);
        (int x, int y)[] pits = Game.Cells(game.Send("show Pits"), "InsectPit");
        Assert.Equal(12, pits.Length);
        // Every pit must lie in the field's box, x from 90 to 110 and y from -8 to 8, bounds
        // included.
        Assert.All(pits, p => Assert.True(p.x >= 90 && p.x <= 110 && p.y >= -8 && p.y <= 8));

        // Each Dig aims at the cell's centre. A pit at (95, -6), for example, becomes "mouse 95.5
        // -5.5", followed by a right click and a 2-second wait for the insect to reach the
        // counter.
        string printed = game.Send(Game.Dig(pits[0]).Concat(Game.Dig(pits[1])).Append("show").Append("show Grass").ToArray());
        Assert.Equal(2, Game.Number(printed, "InsectsText"));
        // The pattern "Dug2?" matches both the Dug and the Dug2 tiles.
        Assert.Contains(pits[0], Game.Cells(printed, "Dug2?"));
        // 12 pits minus the two dug leaves 10.
        Assert.Equal(10, Game.Cells(game.Send("show Pits"), "InsectPit").Length);

        // Digging the same cell a second time must leave the counter at 2.
        Assert.Equal(2, Game.Number(game.Send(Game.Dig(pits[0]).Append("show").ToArray()), "InsectsText"));
        // The grass grows back after its reload time.
        Assert.Contains(pits[1], Game.Cells(game.Send("wait 10", "show Grass"), "Grass"));
        // The cursor leaves the field before the swing lands: nothing is dug.
        printed = game.Send($"mouse {pits[2].x + 0.5} {pits[2].y + 0.5}", "wait 0.1", "rclick", "wait 0.05", "mouse 80 0", "wait 1", "show", "show Pits");
        Assert.Equal(2, Game.Number(printed, "InsectsText"));
        Assert.Contains(pits[2], Game.Cells(printed, "InsectPit"));
    }

    [Fact]
    public void EachGamesPitsKeepTheirDistance()
    {
        using Game game = new Game();
        // Pits 2 apart stand in side-by-side cells only from far corners, about once in 700 games;
        // nearer pits, which the spacing forbids, would do so in most games.
        int sideBySide = 0;
        // All 20 rounds run in one process, and each round sends Play again before reading the
        // pits.
        for (int i = 0; i < 20; i++)
        {
            (int x, int y)[] pits = Game.Cells(game.Send(Game.Play.Append("show Pits").Append("set MoneyInput 1000000").Append("wait 5.2").ToArray()), "InsectPit");
            Assert.Equal(12, pits.Length);
            // Only the right and upper neighbours are checked, so each touching pair is counted
            // once. For example, (3, 4) and (4, 4) count only from (3, 4).
            sideBySide += pits.Count(p => pits.Contains((p.x + 1, p.y)) || pits.Contains((p.x, p.y + 1)));
        }
        // At most one touching pair is allowed across all 20 games.
        Assert.InRange(sideBySide, 0, 1);
    }

    [Fact]
    public void OutlineFollowsTheHoveredCellAndSpaceDropsTheShovel()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        // The cursor at (95.5, -5.5) floors to cell (95, -6), which the outline must cover alone.
        string printed = game.Send(Game.TakeShovel.Concat(new[] { "mouse 95.5 -5.5", "wait 0.1", "show Outline", "show" }).ToArray());
        Assert.Equal(new[] { (95, -6) }, Game.Cells(printed, "Outline"));
        Assert.Contains("cursor hidden", printed);
        printed = game.Send("key Space", "wait 0.5", "show Outline", "show Shovel", "show");
        Assert.Empty(Game.Cells(printed, "Outline"));
        // Removing "UnityEngine." lets the expected text name the types without their namespace.
        Assert.Contains("Animator: speed 1, parameters {}, clips [AnimationClip", printed.Replace("UnityEngine.", ""));
        // Checks the first printed Animator line, which must show the animator disabled once the
        // shovel is dropped.
        Assert.Contains("enabled False", printed.Split('\n').First(l => l.Contains("Animator:")));
        Assert.Contains("cursor shown", printed);
    }

    [Fact]
    public void TravelMovesTheCameraBothWaysAndDropsTheShovel()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        Assert.Contains("camera Camera at (100, 0, -10)", game.Send(Game.TakeShovel.Append("show").ToArray()));
        // The same ReturnToBase call that took the camera to the field at (100, 0) now brings it
        // back to (0, 0). The 4.5 s wait covers the trip.
        string printed = game.Send("call UI ReturnToBase", "wait 4.5", "show", "show Shovel");
        Assert.Contains("camera Camera at (0, 0, -10)", printed);
        Assert.Contains("enabled False", printed.Split('\n').First(l => l.Contains("Animator:")));
        Assert.StartsWith("active True, position (0, 0, -10)", Game.Shown(game.Send("show CameraClone"), "CameraClone"));
    }

    [Fact]
    public void RFliesToTheShovelOnlyInTheFieldAndTheAxesMoveTheCamera()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        // At home, R leaves the camera where it is.
        Assert.Contains("camera Camera at (0, 0, -10)", game.Send("key R", "wait 1.5", "show"));
        string printed = game.Send("call UI ReturnToBase", "wait 4.5", "key R", "wait 1.5", "show");
        // In the field, R moves the camera to (100, -3), the point that TakeShovel clicks to pick
        // up the shovel.
        Assert.Contains("camera Camera at (100, -3, -10)", printed);
        // Shown gives null when no GoToShovelText line was printed at all.
        Assert.Null(Game.Shown(printed, "GoToShovelText"));
        // Holding A for 0.1 s moves the camera 0.17 to the left, from 100 to 99.83.
        Assert.Contains("camera Camera at (99.83, -3, -10)", game.Send("key A", "wait 0.1", "show"));
    }

    [Fact]
    public void TheWheelZoomsWithinEachPlacesLimitsAndSetsTheDiggingParameter()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        Assert.Contains("size 18", game.Send("scroll -100", "wait 1", "show"));
        Assert.Contains("size 5", game.Send("scroll 100", "wait 1", "show"));
        // At the field, a scroll of -100 stops at size 13. InverseLerp(20, 5, 13) is (13 − 20) /
        // (5 − 20) = 7/15, and 20 × 15 / 7 ≈ 42.86.
        string printed = game.Send("call UI ReturnToBase", "wait 4.5", "scroll -100", "wait 1", "show");
        Assert.Contains("size 13", printed);
        // 20 / InverseLerp(20, 5, 13)
        Assert.Contains("DiggingRange=42.86", printed);
    }

    [Fact]
    public void PitsRespawnAtHomeWhenFewAreLeft()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        game.Send(Game.TakeShovel);
        (int x, int y)[] pits = Game.Cells(game.Send("show Pits"), "InsectPit");
        // SelectMany strings together the dig scripts for the first nine pits, which leaves 12 − 9
        // = 3.
        game.Send(pits.Take(9).SelectMany(Game.Dig).ToArray());
        Assert.Equal(3, Game.Cells(game.Send("show Pits"), "InsectPit").Length);
        // Twelve new pits; the first of a round is not checked against the three left, so it may land on one.
        Assert.InRange(Game.Cells(game.Send("call UI ReturnToBase", "wait 4.5", "show Pits"), "InsectPit").Length, 14, 15);
    }

    [Fact]
    public void ABoxOverAPitBlocksDigging()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        (int x, int y) pit = Game.Cells(game.Send("call UI ReturnToBase", "wait 4.5", "show Pits"), "InsectPit")[0];
        // Goes home, sets 200 money and buys a box, then right-clicks at the pit's centre, as
        // Game.Place does but with a 4.5 s wait before moving the cursor.
        game.Send("call UI ReturnToBase", "wait 4.5", "set MoneyInput 200", "call Shop Buy Box", "wait 4.5", $"mouse {pit.x + 0.5} {pit.y + 0.5}", "wait 0.1", "rclick", "wait 0.1");
        // Takes the shovel at (100, -3) and digs the covered pit. The counter must stay at 0 and
        // the pit must remain.
        string printed = game.Send(new[] { "mouse 100 -3", "click", "wait 0.2" }.Concat(Game.Dig(pit)).Append("show").Append("show Pits").ToArray());
        Assert.Equal(0, Game.Number(printed, "InsectsText"));
        Assert.Contains(pit, Game.Cells(printed, "InsectPit"));
    }
}
