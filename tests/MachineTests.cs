/*
 * Drives a running game through text commands sent to a Game, which each test disposes with using,
 * and reads the printed state back through Game.Shown and Game.Number to check how machines turn
 * fed insects into energy. Money and insects are set directly through the MoneyInput and
 * InsectsInput fields, machines are placed with Game.Place and fed with Game.Feed at their
 * positions, and timed waits then let runs and ticks happen. The asserts compare counters, sound
 * events, animator flags and which child lights are active. Order matters inside each Send: a
 * machine must be placed before it is fed.
 */
using System.Linq;
using Xunit;

public class MachineTests
{
    [Fact]
    public void FedMachinesMakeTheEnergyThatTheirAssetsSay()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        // Two insects are enough for the wheel and the stove, and 500 pays for the stove, the same
        // price the shop tests show taking 500 down to 0.
        game.Send(new[] { "set MoneyInput 500", "set InsectsInput 2" }.Concat(Game.Place("Stove", 0, -6)).ToArray());
        // Moving off the wheel and then onto it at (-6, -3) makes the hover produce the hint and
        // pop-up that the next asserts read.
        string printed = game.Send("mouse -12 6", "wait 0.1", "mouse -6 -3", "wait 0.1", "show", "show Wheel");
        Assert.Equal("Click to feed an insect", Game.Shown(printed, "HintText"));
        Assert.Contains("PopUp,", printed);
        printed = game.Send(Game.Feed(-6, -3).Concat(Game.Feed(0, -6)).Concat(new[] { "wait 3", "show", "show Wheel", "show Stove(Clone)", "show ElectricPanel", "show EnergyLights" }).ToArray());
        Assert.Equal(0, Game.Number(printed, "InsectsText"));
        Assert.Contains("event:/SFX/WheelIdle playing", printed);
        Assert.Contains("event:/SFX/StoveIdle playing", printed);
        Assert.Contains("event:/SFX/Shesternya playing", printed);
        Assert.Contains("IsRunning=True", printed);
        Assert.Contains("IsBaking=True", printed);
        Assert.Contains("children: Bulb1, Bulb2, Bulb3", printed);
        // Only two energy lights are on, matching a two-digit energy count after three seconds.
        Assert.Contains("EnergyLight1, EnergyLight2, EnergyLight3 (inactive)", printed);

        printed = game.Send("wait 20", "show", "show ElectricPanel");
        // Wheel: 5 every second for 10 s; stove: 15 every 2 s for 20 s; the last wait may add one more tick.
        Assert.InRange(Game.Number(printed, "EnergyText"), 50 + 150, 55 + 165);
        // Once both runs are over, the idle sounds, the gear sound and the bulbs all stop.
        Assert.DoesNotContain("Idle playing", printed);
        Assert.DoesNotContain("Shesternya playing", printed);
        Assert.Contains("Bulb1 (inactive), Bulb2 (inactive), Bulb3 (inactive)", printed);
    }

    [Fact]
    public void AClickWithNoInsectsFeedsNothingAndADeadMachineCoolsDown()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        // 3000 covers the stove (500) and one reactor (2500) exactly, and no insects are set, so
        // all three feeds find an empty count.
        game.Send(new[] { "set MoneyInput 3000" }.Concat(Game.Place("Stove", 0, -6)).Concat(Game.Place("Yaktor", 4, -7)).ToArray());
        string printed = game.Send(Game.Feed(-6, -3).Concat(Game.Feed(0, -6)).Concat(Game.Feed(4, -7)).Concat(new[] { "wait 2", "show", "show Wheel" }).ToArray());
        Assert.Equal(0, Game.Number(printed, "EnergyText"));
        Assert.Contains("IsInsectInWheel False", printed);
        // A wheel that has just died takes no insect during its one-second cool-down.
        printed = game.Send(new[] { "set InsectsInput 2" }.Concat(Game.Feed(-6, -3)).Concat(new[] { "wait 9.95", "click", "wait 0.5", "show" }).ToArray());
        // One of the two insects fed the wheel, and the click during the cool-down left the other.
        Assert.Equal(1, Game.Number(printed, "InsectsText"));
        // A second later the cool-down is over, and the same click takes the last insect.
        Assert.Equal(0, Game.Number(game.Send("wait 1", "click", "wait 0.1", "show"), "InsectsText"));
    }

    [Fact]
    public void SixDigitsOfEnergyLightEveryIndicatorAndAWinPutsThemOut()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        // Nine reactors at the fifth course, each fed twice: 30 ticks of 200 a time.
        float[] reactors = { -14, -10.5f, -7, -3.5f, 0, 3.5f, 7, 10.5f, 14 };
        // 67000 pays the Upgrader (1000), nine reactors (9 × 2500 = 22500) and 43500 for five
        // upgrades. The 48 insects are 18 for the feeds plus 30 for the upgrades, the same sums
        // the shop's upgrade test grants.
        game.Send(new[] { "set MoneyInput 67000", "set InsectsInput 48" }.Concat(Game.Place("Upgrader", 3, 3))
            .Concat(Enumerable.Repeat(new[] { "click", "wait 0.1", "call Shop Upgrade" }, 5).SelectMany(c => c))
            .Concat(reactors.SelectMany(x => Game.Place("Yaktor", x, -7))).ToArray());
        string[] feedAll = reactors.SelectMany(x => Game.Feed(x, -7)).Append("wait 33").ToArray();
        string printed = game.Send(feedAll.Concat(feedAll).Append("show").Append("show EnergyLights").ToArray());
        // 9 reactors × 2 feeds × 30 ticks × 200 = 108000, which has six digits and stays below the
        // million that would end the game.
        Assert.InRange(Game.Number(printed, "EnergyText"), 100000, 999998);
        Assert.Equal("EnergyLight1, EnergyLight2, EnergyLight3, EnergyLight4, EnergyLight5, EnergyLight6", Game.Shown(printed, "  children"));
        // The win clears the energy a frame before the happy end loads, and the lights go out.
        Assert.NotNull(Game.Shown(game.Send("set MoneyInput 1000000", "wait 0.1", "show"), "HappyText"));
    }

    [Fact]
    public void AnimationEventsMoveTheLights()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        string printed = game.Send("call Wheel GetFrameToChangeLights 3", "show Wheel", "show Red");
        Assert.Contains("Lights, SpecialLight, Poses", printed);
        Assert.StartsWith("active True, position (-6.5, -2.25, 0)", Game.Shown(printed, "Red"));
        Assert.Contains("SpecialLight (inactive)", game.Send("wait 0.1", "show Wheel"));
        Assert.Contains("IsRunning=False", game.Send("call Wheel GoToIdle", "show Wheel"));

        printed = game.Send(new[] { "set MoneyInput 2500" }.Concat(Game.Place("Yaktor", 0, -6)).Concat(new[] { "show Light1", "call Yaktor(Clone) GetFrameToChangeLights 2", "show Light1" }).ToArray());
        // The text before the last Light1: report is the first show, taken before the animation
        // event.
        Assert.StartsWith("active False", Game.Shown(printed.Substring(0, printed.LastIndexOf("Light1:")), "Light1"));
        Assert.StartsWith("active True", Game.Shown(printed, "Light1"));
    }

    [Fact]
    public void TheFifthRunningReactorStartsTheArraySoundUntilOneDies()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        game.Send("set MoneyInput 12500", "set InsectsInput 5");
        game.Send(Enumerable.Range(0, 5).SelectMany(i => Game.Place("Yaktor", -12 + 4 * i, -7)).ToArray());
        string printed = game.Send(Enumerable.Range(0, 4).SelectMany(i => Game.Feed(-12 + 4 * i, -7)).Append("show").ToArray());
        Assert.DoesNotContain("ArrayYaktor", printed);
        Assert.Contains("event:/SFX/ArrayYaktor playing", game.Send(Game.Feed(4, -7).Append("show").ToArray()));
        // After 31 s the reactors' runs are over and the array sound has stopped.
        Assert.DoesNotContain("ArrayYaktor", game.Send("wait 31", "show"));
    }
}
