using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Runs the start as a player would, in a process of its own (the game keeps static state) with its own
/// persistent data folder, and reads what it prints.
/// </summary>
public sealed class Game : IDisposable
{
    const string End = "show EndOfCommands";
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();

    public Game(string dataFolder = null)
    {
        DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
        };
        info.Environment["XDG_DATA_HOME"] = DataFolder;
        process = Process.Start(info);
    }

    public string DataFolder { get; }
    public string Output => output.ToString();

    /// <summary>The menu's Play, the game's first seconds, and the admin console opened.</summary>
    public static readonly string[] Play = { "call Menu PlayGame Play", "wait 3", "key V R T", "wait 0.1" };

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Send(params string[] commands)
    {
        process.StandardInput.Write(string.Join("\n", commands.Append(End)) + "\n");
        process.StandardInput.Flush();
        StringBuilder printed = new StringBuilder();
        for (string line = process.StandardOutput.ReadLine(); line != null && line != "Error: no object EndOfCommands"; line = process.StandardOutput.ReadLine())
            printed.AppendLine(line);
        output.Append(printed);
        return printed.ToString();
    }

    /// <summary>The value that the last `show` printed for a text, or for an object's first line.</summary>
    public static string Shown(string printed, string name) =>
        Regex.Matches(printed, "^" + Regex.Escape(name) + ": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.Trim()).LastOrDefault();

    public static int Number(string printed, string name) => int.Parse(Shown(printed, name), CultureInfo.InvariantCulture);

    /// <summary>Seconds left on the timer text, which shows minutes:seconds.</summary>
    public static double TimerSeconds(string printed)
    {
        string[] parts = Shown(printed, "Timer").Replace(',', '.').Split(':');
        return int.Parse(parts[0]) * 60 + double.Parse(parts[1], CultureInfo.InvariantCulture);
    }

    public static (int x, int y)[] Cells(string printed, string tile) =>
        Regex.Matches(printed, @"\((-?\d+), (-?\d+)\)=" + tile).Select(m => (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))).ToArray();

    /// <summary>Right-clicks a cell with the shovel in hand, and waits for the insect to reach the counter.</summary>
    public static string[] Dig((int x, int y) cell) =>
        new[] { $"mouse {cell.x + 0.5} {cell.y + 0.5}", "wait 0.1", "rclick", "wait 2" };

    /// <summary>From bare ground onto a machine (its hint and pop-up show), then a click that feeds it.</summary>
    public static string[] Feed(float x, float y) => new[] { "mouse -12 6", "wait 0.1", $"mouse {x} {y}", "wait 0.1", "click", "wait 0.1" };

    /// <summary>One insect fed to the first wheel.</summary>
    public static readonly string[] FeedTheWheel = Feed(-6, -3).Prepend("set InsectsInput 1").ToArray();

    /// <summary>Buys a machine in the shop and puts it at x, y.</summary>
    public static string[] Place(string machine, float x, float y) =>
        new[] { "call Shop Buy " + machine, $"mouse {x} {y}", "wait 0.1", "rclick", "wait 0.1" };

    /// <summary>Travels to the insect zone and takes the shovel.</summary>
    public static readonly string[] TakeShovel = { "call UI ReturnToBase", "wait 4.5", "mouse 100 -3", "click", "wait 0.2" };

    public void Dispose()
    {
        try { process.StandardInput.Close(); } catch (IOException) { }
        if (!process.WaitForExit(20000)) process.Kill();
        process.Dispose();
        Assert.DoesNotContain("Exception", Output);
    }
}
