/*
 * Checks the timer's saved time points and its endings. Points added with AddEvent are kept in the
 * game's data folder, so a later Game built on the same folder reads them back. The tests chain
 * runs this way and check what GetAllEvents prints and which lines the game logs as the timer
 * passes each point. Other tests set TimerInput to jump near a point or to zero, then check the
 * music, the bad end and the happy end.
 */
using System.Linq;
using Xunit;

public class TimerTests
{
    /// <summary>A first run that saves a point at 3; returns its data folder.</summary>
    static string FolderWithAPointAt3()
    {
        using Game first = new Game();
        // Only the folder is returned, and the first Game is disposed when the method leaves.
        first.Send("call Menu PlayGame Play", "wait 0.1", "call Timer AddEvent 3", "call UI Quit");
        return first.DataFolder;
    }

    /// <summary>The points that GetAllEvents printed, in order.</summary>
    static string[] Events(string printed) => printed.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("Event at")).ToArray();

    [Fact]
    public void EditorButtonsKeepTheEventsFile()
    {
        using Game game = new Game();
        string printed = game.Send("call Menu PlayGame Play", "wait 0.1",
            "call Timer AddEvent 3", "call Timer AddEvent 5", "call Timer GetAllEvents",
            "call Timer RemoveEventByTimePoint 5", "call Timer GetAllEvents",
            "call Timer RemoveAllEvents", "call Timer GetAllEvents");
        // Read back after each button: both points, then only 3, then none.
        Assert.Equal(new[] { "Event at 3", "Event at 5", "Event at 3" }, Events(printed));
        Assert.Contains("No events left!", printed);
    }

    [Fact]
    public void PointsOutsideTheTimeAndRepeatedPointsAreRefused()
    {
        using Game game = new Game();
        string printed = game.Send("call Menu PlayGame Play", "wait 0.1",
            "call Timer AddEvent 700", "call Timer AddEvent -1", "call Timer AddEvent 3", "call Timer AddEvent 3", "call Timer GetAllEvents");
        // Both 700 and -1 are refused with the same message.
        Assert.Equal(2, printed.Split('\n').Count(l => l.Contains("can't be bigger than Total time")));
        Assert.Contains("You've already added this event", printed);
        // Of the four adds, only one point at 3 is kept.
        Assert.Single(Events(printed));
    }

    [Fact]
    public void ALaterGameFiresTheSavedPointOnceAndTheMusicChangesNearTheEnd()
    {
        string folder = FolderWithAPointAt3();
        using Game game = new Game(folder);
        string printed = game.Send(Game.Play);
        Assert.DoesNotContain("IS WORKING", printed);
        printed = game.Send("set TimerInput 5", "wait 3", "show", "show BeatTracker");
        // Starting at 5 and waiting 3 s passes the point at 3 once, so each line appears exactly
        // once.
        Assert.Single(printed.Split('\n'), l => l == "IS WORKING");
        Assert.Single(printed.Split('\n'), l => l == "HALLLF");
        Assert.Contains("event:/Music/Timer playing volume 1", printed);
        Assert.DoesNotContain("event:/Music/Main playing", printed);
        Assert.StartsWith("active True", Game.Shown(printed, "BeatTracker"));

        // After a win, the next game of the same run listens at the point again.
        game.Send("set MoneyInput 1000000", "wait 5.2");
        printed = game.Send(Game.Play.Append("set TimerInput 5").Append("wait 3").ToArray());
        Assert.Single(printed.Split('\n'), l => l == "IS WORKING");
        Assert.Single(printed.Split('\n'), l => l == "HALLLF");
    }

    [Fact]
    public void ALaterRunKeepsTheSavedPointsAndFiresEachWhenItIsDue()
    {
        string folder = FolderWithAPointAt3();
        using (Game second = new Game(folder))
        {
            string saved = second.Send("call Menu PlayGame Play", "wait 0.1", "call Timer AddEvent 5", "call Timer GetAllEvents");
            Assert.Equal(new[] { "Event at 3", "Event at 5" }, Events(saved));
        }

        using (Game third = new Game(folder))
        {
            third.Send(Game.Play);
            // Removing a point that was never saved reports it.
            Assert.Contains("This event is not found!", third.Send("call Timer RemoveEventByTimePoint 7"));
            // Points 3 and 5: the point at 5 fires at 5 (the timer's own log), the one at 3 at 3.
            string printed = third.Send("call Timer RemoveEventByTimePoint 3", "set TimerInput 6", "wait 1.5");
            Assert.Contains("is workinf2", printed);
            Assert.DoesNotContain("IS WORKING", printed);
            Assert.Contains("IS WORKING", third.Send("wait 2"));
        }

        // A file without a point at 3 still starts the timer music.
        using Game fourth = new Game(folder);
        fourth.Send(Game.Play);
        // Set to 62, the timer is near 58 four seconds later, and the timer music plays.
        Assert.Contains("event:/Music/Timer playing volume 1", fourth.Send("set TimerInput 62", "wait 4", "show"));
    }

    [Fact]
    public void AtZeroTheBadEndBurnsThePlaceAndQuits()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        // The two seconds on the timer run out well within the 5.5 s wait.
        string printed = game.Send("set TimerInput 2", "wait 5.5", "show", "show Fire(Clone)", "show Bulb1");
        Assert.Contains("camera BadCamera", printed);
        Assert.Contains("event:/Music/Sad playing", printed);
        Assert.StartsWith("active True", Game.Shown(printed, "Fire(Clone)"));
        // Forty seconds after the bad end, the application quits by itself.
        Assert.Contains("Application quit", game.Send("wait 40"));
    }

    [Fact]
    public void AMillionReachesTheHappyEndAndThenTheMenu()
    {
        using Game game = new Game();
        game.Send(Game.Play);
        string[] feedTheWheel = Game.FeedTheWheel.Append("wait 3.5").ToArray();
        game.Send(feedTheWheel);
        string printed = game.Send("set MoneyInput 1000000", "wait 0.1", "show");
        Assert.NotNull(Game.Shown(printed, "HappyText"));
        printed = game.Send("wait 5", "show");
        // Five seconds after the happy end, the menu title is back.
        Assert.NotNull(Game.Shown(printed, "Title"));
        // Counters start again from zero in the next game.
        printed = game.Send("call Menu PlayGame Play", "wait 1", "show");
        Assert.Equal(0, Game.Number(printed, "MoneyText"));
        Assert.Equal(0, Game.Number(printed, "EnergyText"));
        // The energy lights of the first game are gone: two digits light two.
        printed = game.Send(Game.Play.Skip(2).Concat(feedTheWheel).Append("show EnergyLights").ToArray());
        Assert.Contains("EnergyLight1, EnergyLight2, EnergyLight3 (inactive)", printed);
    }
}
