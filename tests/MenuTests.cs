/*
 * Checks the start menu through commands sent to a fresh Game. It covers the menu's music, the
 * settings window opened by a button and closed by a button or Escape, the vsync toggle, starting
 * play and quitting. State carries over between Sends within a test, so the vsync choice set in
 * the menu is still in force after play starts.
 */
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuPlaysItsMusicOpensAndClosesSettingsAndStartsTheGame()
    {
        using Game game = new Game();
        Assert.Contains("event:/Music/Menu playing", game.Send("wait 0.1", "show"));
        Assert.StartsWith("active True", Game.Shown(game.Send("call Menu GoToSettings Settings", "show SettingsWindow"), "SettingsWindow"));
        Assert.StartsWith("active False", Game.Shown(game.Send("call Menu DoneInSettings", "show SettingsWindow"), "SettingsWindow"));
        Assert.StartsWith("active False", Game.Shown(game.Send("call Menu GoToSettings Settings", "key Escape", "wait 0.1", "show SettingsWindow"), "SettingsWindow"));
        // A checked toggle keeps one sync per frame, as in the game, where an unchecked choice holds.
        Assert.Contains("vsync 0", game.Send("set VSync false", "show"));
        Assert.Contains("vsync 1", game.Send("set VSync true", "show"));
        // Vsync is left off so the check after Escape in play shows the menu's choice carried into
        // the game.
        game.Send("set VSync false");

        string playing = game.Send("call Menu PlayGame Play", "wait 120", "show");
        Assert.Contains("event:/Music/Main playing", playing);
        Assert.DoesNotContain("event:/Music/Menu playing", playing);
        // Two minutes of play leave the timer within a second of 480.
        Assert.InRange(Game.TimerSeconds(playing), 479, 481);
        Assert.Contains("vsync 0", game.Send("key Escape", "wait 0.1", "show"));
        Assert.Contains("Application quit", game.Send("call UI Quit"));
    }

    [Fact]
    public void QuitEndsTheProgramFromTheMenu()
    {
        using Game game = new Game();
        Assert.Contains("Application quit", game.Send("wait 0.1", "call Menu QuitGame Quit", "show"));
    }
}
