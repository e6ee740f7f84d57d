using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

public class ModTests
{
    // Runs the start as a user does and matches what it prints.
    [Theory]
    // Blood every 1200 ticks; from the corner some falls past the edge.
    [InlineData("1199", "After 1199 ticks: 0 blood")]
    [InlineData("60000 0", "After 60000 ticks: ([1-9]|[1-4][0-9]) blood")]
    // At 30000, reloaded at 15000, the structure's creatures, beside the colonist's Trispike.
    [InlineData("30000 0", @"\nTrispike \(Entities\): 2\nBulbfreak \(Entities\): 1\nBio_InfectiousBulbfreak \(Entities\): 1\n")]
    // The pawn spawner's entries in its faction, and its message.
    [InlineData("60000 0", @"\nBio_InfectiousBulbfreak \(PlayerColony\): 2\nBulbfreak \(PlayerColony\): 1\n.*Message: Criaturas emergiram de pawn spawner")]
    // Reloaded at 29999, the spawner keeps its deadline.
    [InlineData("59999 0", @"^After 59999 ticks: \d+ blood filth\n((?!PlayerColony).)*$")]
    // The infected colonist becomes a Trispike, or without one keeps his place.
    [InlineData("1 0", @"\nTrispike \(Entities\): 1\n")]
    [InlineData("1 0 --no-anomaly", @"\nColonist \(PlayerColony\): 1\n")]
    // The raid under one lord, its letter at the first pawn; its budget; only with Anomaly.
    [InlineData("1 1000", @"Raid of 1000 points: ran\nA lord of [4-6]: .*at the first pawn: True")]
    [InlineData("1 10", "A lord of 1:")]
    [InlineData("1 1000000", "A lord of 51:")]
    [InlineData("1 0", "Raid of 0 points: failed\n$")]
    [InlineData("1 1000 --no-anomaly", "The raid can't fire.")]
    public void Start_prints(string args, string pattern)
    {
        using var start = Process.Start(new ProcessStartInfo("dotnet", "example.dll " + args) { RedirectStandardOutput = true });
        var output = start.StandardOutput.ReadToEnd();
        start.WaitForExit();
        Assert.Equal(0, start.ExitCode);
        Assert.Matches(new Regex(pattern, RegexOptions.Singleline), output);
    }
}
