/*
 * Tests the game's visual and audio effects by sending command scripts to a fresh game process for
 * each test. Each test pulls numbers out of the printed `show` output with regexes and compares
 * them. The effects covered are day and night lighting, sound volume by zoom, menu text and button
 * states, flicker and shake, text fitting, and the editor buttons and pop-up. Disposing each Game
 * at the end of its `using` also fails the test if any output mentions an exception.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class EffectsTests
{
    /// <summary>
    /// Returns group 1 of the first match, read with the invariant culture. When several objects
    /// print the same label, the one printed earliest counts. If nothing matches, the group is
    /// empty and double.Parse throws, which fails the test.
    /// </summary>
    static double Value(string printed, string pattern) =>
        double.Parse(Regex.Match(printed, pattern).Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void NightLowersTheLightRaisesTheVignetteAndFollowsTheDay()
    {
        using Game game = new Game();
        game.Send("call Menu PlayGame Play", "wait 1");
        // Starts the cycle, lets 5 seconds pass, then prints the general state and three objects
        // in one batch, so all four asserts below read the same snapshot.
        string printed = game.Send("call DayCycle DayCycles", "wait 5", "show", "show GlobalLight", "show Volume", "show ShopHint");
        // With a precision of 2, xUnit rounds both values to two decimals before comparing, so 0.4
        // accepts readings from 0.395 up to just under 0.405.
        Assert.Equal(0.4, Value(printed, @"Light2D: intensity ([\d.]+)"), 2);
        // The expected 0.219 rounds to 0.22, so any intensity from 0.215 up to just under 0.225
        // passes.
        Assert.Equal(0.219, Value(printed, @"Vignette\{intensity ClampedFloatParameter\{value ([\d.]+)"), 2);
        Assert.Contains("1MusicPitch=-1.25 2MusicPitch=-1.25 3MusicPitch=-1.25", printed);
        // Reads the alpha of the first fully white colour in the batch.
        Assert.Equal(0.44, Value(printed, @"color RGBA\(1, 1, 1, ([\d.]+)\)"), 2);

        // A second call of the same method, then 2 seconds, must bring the global light to 0.6.
        printed = game.Send("call DayCycle DayCycles", "wait 2", "show GlobalLight");
        Assert.Equal(0.6, Value(printed, @"Light2D: intensity ([\d.]+)"), 2);
        // The cycle turns to night by itself after the day's 120 seconds.
        printed = game.Send("wait 125", "show GlobalLight");
        Assert.True(Value(printed, @"Light2D: intensity ([\d.]+)") < 0.9);
    }

    [Fact]
    public void EmittersInTheCameraTakeTheVolumeOfTheZoom()
    {
        using Game game = new Game();
        // Prepend puts each item in front, so the last one prepended runs first: Play, then wait
        // 3, then the wheel feeding. At home, a scroll of -100 gives zoom 18 (see the field
        // tests), and (18 − 25) / (5 − 25) = 0.35.
        game.Send(Game.FeedTheWheel.Prepend("wait 3").Prepend("call Menu PlayGame Play").ToArray());
        // InverseLerp(25, 5, 18) at the farthest zoom at home.
        Assert.Contains("event:/SFX/WheelIdle playing volume 0.35", game.Send("scroll -100", "wait 1", "show"));
        // The trailing newline pins the volume to exactly 1, so readings such as 1.2 or 10 fail.
        Assert.Contains("event:/SFX/WheelIdle playing volume 1\n", game.Send("call UI ReturnToBase", "wait 4.5", "show"));
    }

    [Fact]
    public void MenuTextsWaveTheDropdownSampleWritesItsValuesAndTheButtonSpriteFollowsItsState()
    {
        using Game game = new Game();
        Assert.True(Value(game.Send("wait 0.5", "show Title"), @"characters moved up to ([\d.]+)") > 0);
        // Shown gives the last DropdownText value printed, here the error shown when no option is
        // chosen.
        Assert.Equal("Error: Please make a selection", Game.Shown(game.Send("call DropdownSample OnButtonClick", "show"), "DropdownText"));
        // The sample writes its result over two lines, so the expected text includes the newline
        // between the heading and "0 - 2".
        Assert.Contains("DropdownText: Selected values:\n0 - 2", game.Send("set DropdownWithPlaceholder 2", "call DropdownSample OnButtonClick", "show"));

        // The waits of 0.1 s let the button's sprite catch up with its selection state before it
        // is printed.
        Assert.Contains("sprite ButtonSelected", game.Send("call EventSystem SetSelectedGameObject Play", "wait 0.1", "show Play"));
        // The comma after "Button" rules out a match on "ButtonSelected".
        Assert.Contains("sprite Button,", game.Send("call Play set_interactable false", "wait 0.1", "show Play"));
        // Selected again, then another button is: back to the normal state.
        Assert.Contains("sprite ButtonSelected", game.Send("call Play set_interactable true", "wait 0.1", "show Play"));
        Assert.Contains("sprite Button,", game.Send("call EventSystem SetSelectedGameObject Settings", "wait 0.1", "show Play"));
    }

    [Fact]
    public void LightsFlickerObjectsShakeAndTextsFitTheirLength()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        string first = game.Send("show Lamp", "show Flag", "show EnergyConverter", "show MoneyText");
        // MoneyInput is set only in the second batch, so the first batch shows the money text as
        // "0" and this one as "5000".
        string later = game.Send("wait 0.3", "show Lamp", "show Flag", "show EnergyConverter", "set MoneyInput 5000", "wait 0.1", "show MoneyText");
        Assert.InRange(Value(later, @"Light2D: intensity ([\d.]+)"), 0.4, 1);
        // The Lamp's first line and the first Light2D line are joined, so a change in either the
        // lamp's position or its light's intensity passes.
        Assert.NotEqual(Game.Shown(first, "Lamp") + Regex.Match(first, "Light2D.*").Value, Game.Shown(later, "Lamp") + Regex.Match(later, "Light2D.*").Value);
        Assert.NotEqual(Game.Shown(first, "Flag"), Game.Shown(later, "Flag"));
        Assert.NotEqual(Game.Shown(first, "EnergyConverter"), Game.Shown(later, "EnergyConverter"));
        // ".*" stops at the line end, so the size must be on the same line as the text "0".
        Assert.Contains("size 60", Regex.Match(first, "TextMeshProUGUI: text \"0\".*").Value);
        // The longer text "5000" must print a smaller size, 52, than "0" did at 60.
        Assert.Contains("size 52", Regex.Match(later, "TextMeshProUGUI: text \"5000\".*").Value);

        Assert.Contains("MoneyParticles: active True", game.Send("call EnergyConverter Anim", "show MoneyParticles").Replace("\n  ParticleSystem: isPlaying True", ""));
        string texts = game.Send("call UI ReturnToBase", "wait 4.5", "show GoToShovelText");
        Assert.True(Value(texts, @"characters moved up to ([\d.]+)") > 0);
    }

    [Fact]
    public void EditorButtonsCopyLightPositionsAndThePopUpRisesAndFades()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        string printed = game.Send("call Wheel GetFrameToChangeLights 2", "call Pose1 SetPositionsRYG Lights", "show Pose1");
        Assert.Contains("LightPosesRYG [(-0.5, 0.5) (0, -0.5) (0.5, 0.25)]", printed);

        // Sets one insect, then moves from bare ground onto the wheel at (-6, -3) without
        // clicking. The pop-up is expected at x -6, the cursor's x, and y 0.5, which is 3.5 above
        // the cursor.
        printed = game.Send("set InsectsInput 1", "mouse -12 6", "wait 0.1", "mouse -6 -3", "wait 0.3", "show PopUp");
        Assert.StartsWith("active True, position (-6, 0.5, 0)", Game.Shown(printed, "PopUp"));
        // Faded in: the alpha is clamped to 1 only after it is shown, so it may pass it by one step.
        Assert.InRange(Value(printed, @"color RGBA\(1, 1, 1, ([\d.]+)\)"), 1, 1.1);
        // Moving back to bare ground must hide the pop-up within 0.5 s.
        Assert.Contains("active False", game.Send("mouse -12 6", "wait 0.5", "show PopUp"));

        // The clock shakes every 1.5 s from the timer's start (3 s, 4.5 s); End stops its animation.
        Assert.Contains("Clock=True", game.Send("wait 0.6", "show Clock"));
        Assert.Contains("Clock=False", game.Send("call Clock End", "show Clock"));
    }
}
