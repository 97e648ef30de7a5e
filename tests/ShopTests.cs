/*
 * Checks buying and placing through the shop, and what the placed machines then do. Buy takes the
 * price at once and shows a preview that follows the mouse. A right-click then places it only on
 * free ground, and each placed copy appears as a (Clone) object that later shows can find. The
 * money checks give the prices: a stove 500, a box 200, the Upgrader 1000, and upgrades of 1000
 * then 2500 money with 2 then 4 insects.
 */
using System.Linq;
using Xunit;

public class ShopTests
{
    [Fact]
    public void EOpensAndClosesTheShopAtHomeAndInTheField()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        Assert.StartsWith("active True", Game.Shown(game.Send("key E", "wait 0.1", "show ShopWindow"), "ShopWindow"));
        // While it is open the cursor hits nothing: no hint over the wheel.
        Assert.Null(Game.Shown(game.Send("set InsectsInput 1", "mouse -6 -3", "wait 0.1", "show"), "HintText"));
        Assert.StartsWith("active False", Game.Shown(game.Send("key E", "wait 0.1", "show ShopWindow"), "ShopWindow"));
        // After the 4.5 s camera move, the E key opens the shop there too.
        Assert.StartsWith("active True", Game.Shown(game.Send("call UI ReturnToBase", "wait 4.5", "key E", "wait 0.1", "show ShopWindow"), "ShopWindow"));
    }

    [Fact]
    public void ABoughtMachineIsPutOnlyWhereItIsFree()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        string printed = game.Send("set MoneyInput 500", "call Shop Buy Stove", "mouse -6 -2", "wait 0.1", "show Stove", "rclick", "wait 0.1", "show");
        Assert.Equal(0, Game.Number(printed, "MoneyText"));
        // Over the first wheel the preview is red and right-click puts nothing.
        Assert.StartsWith("active True, position (-6, -2, 0)", Game.Shown(printed, "Stove"));
        // The red preview marks a taken spot, and at (0, -6) below it turns green.
        Assert.Contains("color RGBA(1, 0, 0, 1)", printed);
        // The Replace strips the error line, so only a real clone would match.
        Assert.DoesNotContain("Stove(Clone)", game.Send("show Stove(Clone)").Replace("no object Stove(Clone)", ""));
        printed = game.Send("mouse 0 -6", "wait 0.1", "show Stove", "rclick", "wait 0.1", "show Stove(Clone)");
        Assert.Contains("color RGBA(0, 1, 0, 1)", printed);
        Assert.StartsWith("active True, position (0, -6, 0)", Game.Shown(printed, "Stove(Clone)"));
    }

    [Fact]
    public void TooLittleMoneyBuysAndPlacesNothing()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        string printed = game.Send("set MoneyInput 99", "call Shop Buy Wheel", "call Shop Buy Box", "call Shop Buy Upgrader",
            "mouse 0 -6", "wait 0.1", "rclick", "wait 5", "show", "show Wheel(Clone)");
        // 99 is below every price here, so the count is untouched and the camera stays home.
        Assert.Equal(99, Game.Number(printed, "MoneyText"));
        Assert.Contains("camera Camera at (0, 0, -10)", printed);
        Assert.Contains("Error: no object Wheel(Clone)", printed);
    }

    [Fact]
    public void ABoxBoughtAtHomeIsPlacedInTheFieldTrapsAndGivesThreeInsects()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        // Buying the box moves the camera to the field at x 100, where the right-click places it.
        string printed = game.Send("set MoneyInput 200", "call Shop Buy Box", "wait 4.5", "mouse 100 5", "wait 0.1", "rclick", "wait 0.1", "show");
        Assert.Contains("camera Camera at (100, 0, -10)", printed);
        Assert.Equal(0, Game.Number(printed, "MoneyText"));
        printed = game.Send("mouse 100 5", "click", "wait 1", "show", "wait 10", "show Box(Clone)");
        // Ten seconds after the click the box has trapped, but no insects are counted yet.
        Assert.Equal(0, Game.Number(printed, "InsectsText"));
        Assert.Contains("IsTrapped=True", printed);
        printed = game.Send("click", "wait 1.5", "show", "show Box(Clone)");
        // The second click opens the trapped box, giving three insects and turning it 180 degrees.
        Assert.Equal(3, Game.Number(printed, "InsectsText"));
        Assert.Contains("rotation 180", printed);
        // The box is gone after the trip home.
        Assert.Contains("Error: no object Box(Clone)", game.Send("call UI ReturnToBase", "wait 4.5", "show Box(Clone)"));
    }

    [Fact]
    public void ADiggerDropsAnInsectEachIntervalUntilItSmokesAndGoesOnTheNextTripHome()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        game.Send("call UI ReturnToBase", "wait 4.5", "set MoneyInput 750", "call Shop Buy Digger", "wait 4.5", "mouse 3 3", "wait 0.1", "rclick");
        string printed = game.Send("wait 21", "show", "show Digger(Clone)", "show DiggerLight");
        // Twenty-one seconds yield four insects from the digger.
        Assert.Equal(4, Game.Number(printed, "InsectsText"));
        Assert.Contains("children: DiggerInsect (inactive), Smoke, DiggerLight", printed);
        Assert.Contains("event:/SFX/Smoke playing", printed);
        // Its working clip hits and sets its light's radius until the animator stops, 1.5 s into the smoke.
        Assert.Contains("one-shot event:/SFX/DiggerHit", printed);
        Assert.Matches("pointLightOuterRadius (3|1.5),", Game.Shown(printed, "  Light2D"));
        string light = Game.Shown(game.Send("wait 1", "show", "show DiggerLight"), "  Light2D");
        printed = game.Send("wait 2", "show", "show DiggerLight");
        Assert.DoesNotContain("DiggerHit", printed);
        // With the animator stopped, no hit sounds, and the light radius matches the one read two
        // seconds earlier.
        Assert.Equal(light, Game.Shown(printed, "  Light2D"));
        // The first trip home keeps the smoking digger, and the second removes it.
        Assert.StartsWith("active True", Game.Shown(game.Send("call UI ReturnToBase", "wait 4.5", "show Digger(Clone)"), "Digger(Clone)"));
        Assert.Contains("Error: no object Digger(Clone)", game.Send("call UI ReturnToBase", "wait 4.5", "show Digger(Clone)"));
    }

    [Fact]
    public void UpgradesPayMoneyAndInsectsSetTheCourseAndStopAfterFive()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        game.Send("set MoneyInput 44500", "set InsectsInput 30", "call Shop Buy Upgrader", "mouse 3 3", "wait 0.1", "rclick", "wait 0.1");
        string printed = game.Send("click", "wait 0.1", "show");
        // The menu opened by the click shows the first upgrade: 1000 money, 2 insects, and the
        // course from X 1 to X 1.5.
        Assert.Equal(new[] { "1000", "2", "X 1", "X 1.5" }, new[] { "UpgradePrice", "UpgradeInsectsPrice", "OldCourse", "NewCourse" }.Select(t => Game.Shown(printed, t)));
        printed = game.Send("call Shop Upgrade", "click", "wait 0.1", "call Shop Upgrade", "wait 0.1", "show");
        Assert.Equal("X 2", Game.Shown(printed, "CourseText"));
        // 44500 less the Upgrader (1000), the first upgrade (1000) and the second (2500), while
        // insects drop by 2 then 4.
        Assert.Equal(44500 - 1000 - 1000 - 2500, Game.Number(printed, "MoneyText"));
        Assert.Equal(30 - 2 - 4, Game.Number(printed, "InsectsText"));

        // Escape closes the menu without pausing.
        printed = game.Send("click", "wait 0.1", "key Escape", "wait 0.1", "show", "show UpgraderMenu");
        Assert.Contains("time scale 1", printed);
        Assert.StartsWith("active False", Game.Shown(printed, "UpgraderMenu"));

        // Three more upgrades reach the fifth, and after it the click no longer keeps the menu
        // open.
        printed = game.Send("click", "wait 0.1", "call Shop Upgrade", "click", "wait 0.1", "call Shop Upgrade", "click", "wait 0.1", "call Shop Upgrade",
            "click", "wait 0.1", "show", "show UpgraderMenu");
        Assert.Equal("X 5", Game.Shown(printed, "CourseText"));
        Assert.StartsWith("active False", Game.Shown(printed, "UpgraderMenu"));
    }

    [Fact]
    public void AnUpgradeWithTooFewInsectsBuysNothing()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        string printed = game.Send("set MoneyInput 3000", "set InsectsInput 1", "call Shop Buy Upgrader", "mouse 3 3", "wait 0.1", "rclick", "wait 0.1",
            "click", "wait 0.1", "call Shop Upgrade", "show");
        Assert.Equal("X 1", Game.Shown(printed, "CourseText"));
        // 3000 less the Upgrader's 1000 leaves 2000, so the refused upgrade took no money.
        Assert.Equal(2000, Game.Number(printed, "MoneyText"));
    }
}
