/*
 * Sells energy at the office table. The wheel is fed to make energy, a right-click at (8, 2) moves
 * the camera up to the table at y 100, and stamping the contract there turns the energy into money
 * before the camera returns. The shared command arrays are replayed in order by several tests.
 * GoToTable reaches the table only when there is energy to sell, and StampOverThePaper has to run
 * before the click that stamps.
 */
using System.Linq;
using Xunit;

public class SellingTests
{
    /// <summary>
    /// Eleven seconds outlast the wheel's ten-second run, so the energy count is final when read.
    /// </summary>
    static readonly string[] MakeEnergy = Game.FeedTheWheel.Append("wait 11").ToArray();
    /// <summary>
    /// The 4.5 s wait covers the camera move, the same wait used after every trip in these tests.
    /// </summary>
    static readonly string[] GoToTable = { "mouse 8 2", "wait 0.1", "rclick", "wait 4.5" };
    /// <summary>Takes the stamp and holds it over the paper.</summary>
    static readonly string[] StampOverThePaper = { "mouse 5 98", "wait 0.1", "click", "wait 0.1", "mouse 0 100", "wait 0.1" };

    [Fact]
    public void StampingThePaperSellsTheEnergyForTwiceItsValue()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        int energy = Game.Number(game.Send(MakeEnergy.Append("show").ToArray()), "EnergyText");
        Assert.True(energy > 0);

        string printed = game.Send(GoToTable.Append("show").Append("show Contract").ToArray());
        Assert.Contains("camera Camera at (0, 100, -10) size 5", printed);
        Assert.Contains("event:/SFX/OfficeMusic playing", printed);
        Assert.StartsWith("active True", Game.Shown(printed, "Contract"));

        printed = game.Send(StampOverThePaper.Concat(new[] { "show Stamp", "click", "wait 3", "show" }).ToArray());
        Assert.StartsWith("active True, position (0, 100, 0)", Game.Shown(printed, "Stamp"));
        // Money starts at 0, so an energy of 50, for example, gives a money count of 100.
        Assert.Equal(2 * energy, Game.Number(printed, "MoneyText"));
        Assert.Equal(0, Game.Number(printed, "EnergyText"));

        printed = game.Send("wait 5", "show", "show Stamp");
        Assert.Contains("camera Camera at (0, 0, -10)", printed);
        Assert.Contains("event:/Music/Main playing volume 1", printed);
        Assert.DoesNotContain("OfficeMusic", printed);
        // The stamp is back at its rest point (5, 98), where StampOverThePaper picks it up.
        Assert.StartsWith("active True, position (5, 98, 0)", Game.Shown(printed, "Stamp"));
        // Selling is possible again.
        Assert.Contains("camera Camera at (0, 100, -10)", game.Send(MakeEnergy.Concat(GoToTable).Append("show").ToArray()));
    }

    [Fact]
    public void LeavingTheTableWithoutSellingKeepsTheEnergyButNotWithTheStampInHand()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        int energy = Game.Number(game.Send(MakeEnergy.Append("show").ToArray()), "EnergyText");
        game.Send(GoToTable);
        // Leaving through the camera's call instead of a stamp keeps the energy and adds no money.
        string printed = game.Send("call Camera TableDisappearReference", "wait 4.5", "show");
        Assert.Contains("camera Camera at (0, 0, -10)", printed);
        Assert.Equal(energy, Game.Number(printed, "EnergyText"));
        Assert.Equal(0, Game.Number(printed, "MoneyText"));

        game.Send(GoToTable);
        // With the stamp picked up at (5, 98), the same call leaves the camera at the table.
        Assert.Contains("camera Camera at (0, 100, -10)", game.Send("mouse 5 98", "wait 0.1", "click", "wait 0.1", "call Camera TableDisappearReference", "wait 4.5", "show"));
    }

    [Fact]
    public void ARightClickWithNoEnergyDoesNothing()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        string printed = game.Send(GoToTable.Append("show").ToArray());
        // With no energy the camera stays home and the office music never starts.
        Assert.Contains("camera Camera at (0, 0, -10)", printed);
        Assert.DoesNotContain("OfficeMusic", printed);
    }

    [Fact]
    public void AWinByASaleLeavesTheNextGameClean()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        // Four reactors run and an upgrade is bought when a sale reaches the million.
        float[] reactors = { -12, -8, -4, 0 };
        // 12000 is exactly four reactors at 2500, the Upgrader at 1000 and the first upgrade at
        // 1000. MoneyInput is then set to 999999 so the sale's doubled energy passes a million.
        game.Send(new[] { "set MoneyInput 12000", "set InsectsInput 6" }.Concat(reactors.SelectMany(x => Game.Place("Yaktor", x, -7)))
            .Concat(Game.Place("Upgrader", 3, 3)).Concat(new[] { "click", "wait 0.1", "call Shop Upgrade" })
            .Concat(reactors.SelectMany(x => Game.Feed(x, -7))).Concat(new[] { "wait 2", "set MoneyInput 999999" }).Concat(GoToTable).ToArray());
        string printed = game.Send(StampOverThePaper.Concat(new[] { "click", "wait 3", "show" }).ToArray());
        Assert.NotNull(Game.Shown(printed, "HappyText"));

        // Five seconds let the happy end give way before the new game starts. The sliders are set
        // after Escape opens the settings window.
        printed = game.Send(new[] { "wait 5" }.Concat(Game.Play).Concat(new[] { "set InsectsInput 1", "set MoneyInput 2500" })
            .Concat(Game.Place("Yaktor", 0, -7)).Concat(Game.Feed(0, -7))
            .Concat(new[] { "key Escape", "wait 0.1", "set MusicSlider 0.2", "set SoundSlider 0.5", "wait 0.1", "show" }).ToArray());
        // The course is back to X 1, though the last game bought an upgrade.
        Assert.Equal("X 1", Game.Shown(printed, "CourseText"));
        // The next game's first reactor is not its fifth.
        Assert.DoesNotContain("ArrayYaktor", printed);
        Assert.Contains("bus:/Music volume 0.2", printed);
        Assert.Contains("bus:/SFX volume 0.5", printed);
        Assert.DoesNotContain("OfficeMusic", printed);
    }
}
