/*
 * Checks the in-game settings window and the admin console. Escape pauses time and the SFX bus,
 * the music and sound sliders set bus volumes, the vsync toggle sets the sync count, and the
 * console writes money, insects and time. Each test starts play with the menu's PlayGame call and
 * a three-second wait before its keys are sent.
 */
using System.Linq;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void EscapePausesAndResumesAndTheSlidersDriveTheBuses()
    {
        using Game game = new Game();
        game.Send("call Menu PlayGame Play", "wait 3");
        string printed = game.Send("key Escape", "wait 0.1", "set MusicSlider 0.2", "set SoundSlider 0.5", "wait 0.1", "show", "show SettingsWindow");
        Assert.Contains("time scale 0", printed);
        Assert.StartsWith("active True", Game.Shown(printed, "SettingsWindow"));
        Assert.Contains("bus:/Music volume 0.2", printed);
        // Only the SFX bus reports paused, and the background noise bus stays at full volume.
        Assert.Contains("bus:/SFX volume 0.5 paused", printed);
        Assert.Contains("bus:/BGNoise volume 1", printed);
        // Time stands still and the wheel does not zoom.
        Assert.Equal(Game.TimerSeconds(printed), Game.TimerSeconds(game.Send("scroll -100", "wait 2", "show")));
        // The camera size stays at 7.7, though a scroll of -100 was sent while paused.
        Assert.Contains("size 7.7", game.Send("show"));

        printed = game.Send("key Escape", "wait 0.1", "show", "show SettingsWindow");
        Assert.Contains("time scale 1", printed);
        // The line ends right after the volume, so the paused mark is gone.
        Assert.Contains("bus:/SFX volume 0.5\n", printed);
        Assert.StartsWith("active False", Game.Shown(printed, "SettingsWindow"));
    }

    [Fact]
    public void AFadeHoldsTheMusicBusAgainstTheSlider()
    {
        using Game game = new Game();
        game.Send("call Menu PlayGame Play", "wait 3", "key Escape", "wait 0.1", "set MusicSlider 0.3", "set SoundSlider 0.3", "wait 0.1", "key Escape", "wait 0.1");
        game.Send(Game.FeedTheWheel.Append("wait 3").ToArray());
        // At the office table the music fades and the sound volume is held.
        game.Send("mouse 8 2", "wait 0.1", "rclick", "wait 4.5", "key Escape", "wait 0.1");
        string printed = game.Send("set MusicSlider 0.9", "set SoundSlider 0.9", "wait 0.1", "show");
        // Both buses keep the 0.3 set before the trip, not the new 0.9.
        Assert.Contains("bus:/Music volume 0.3", printed);
        Assert.Contains("bus:/SFX volume 0.3 paused", printed);
    }

    [Fact]
    public void TheGamesVSyncToggleSetsOneWhenChecked()
    {
        using Game game = new Game();
        game.Send("call Menu PlayGame Play", "wait 3", "key Escape", "wait 0.1");
        Assert.Contains("vsync 0", game.Send("set VSync false", "show"));
        Assert.Contains("vsync 1", game.Send("set VSync true", "show"));
    }

    [Fact]
    public void TheAdminConsoleSetsMoneyInsectsAndTimeAndClearsWhatIsNotANumber()
    {
        using Game game = new Game();
        game.Send("call Menu PlayGame Play", "wait 3");
        // The Replace lets an inactive console and a missing one read the same.
        Assert.Contains("no object", game.Send("show AdminConsole").Replace("AdminConsole: active False", "no object"));
        // The three keys sent together open the console.
        string printed = game.Send("key V R T", "wait 0.1", "set MoneyInput 5000", "set InsectsInput 7", "set TimerInput 90", "wait 0.1", "show");
        Assert.Equal(5000, Game.Number(printed, "MoneyText"));
        Assert.Equal(7, Game.Number(printed, "InsectsText"));
        // Setting 90 and waiting 0.1 s leaves the timer between 89.8 and 90.
        Assert.InRange(Game.TimerSeconds(printed), 89.8, 90);

        printed = game.Send("set MoneyInput abc", "set InsectsInput 2.5", "wait 0.1", "show", "show MoneyInput", "show InsectsInput");
        Assert.Equal(5000, Game.Number(printed, "MoneyText"));
        Assert.Equal(7, Game.Number(printed, "InsectsText"));
        // Both refused inputs are emptied, so two fields print an empty text.
        Assert.Equal(2, printed.Split('\n').Count(l => l.Contains("TMP_InputField: text \"\"")));
        Assert.StartsWith("active False", Game.Shown(game.Send("key Escape", "wait 0.1", "show AdminConsole"), "AdminConsole"));
    }
}
