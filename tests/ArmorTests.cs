/*
 * Runs the player-and-creatures setup from Program for set lengths of time and checks creature
 * health, the player's invulnerability and the timed messages written to the console. Run points
 * Console.Out at a new writer on each call, so each result holds only that run's lines. The clock
 * and the entities keep their state from one call to the next within a test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Engine;
using Example;
using Game;
using GameEntitySystem;
using Xunit;

// One class, so that the tests never run side by side: the bodies subsystem and the clock are static.
public class ArmorTests
{
    private const string Threat = "发现威胁";
    private const string Tip = "超导铠甲";

    private static string Run(Project project, double seconds)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Program.RunFrames(project, seconds);
        return output.ToString();
    }

    private static ComponentHealth Health(Project project, int entity) => project.Entities[entity].FindComponent<ComponentHealth>();

    [Fact]
    public void ThreatInRangeIsInjuredEveryThreeSecondsWhileThePlayerIsInvulnerable()
    {
        Project project = Program.LoadArmor(56, "T-200@10,0,0", "Cow@5,0,0");
        string output = Run(project, 10);
        // 10 s is 100 frames, so checks fall at 3, 6 and 9 s. Each takes 0.1 from the threat,
        // giving 1 - 0.3 = 0.7, while the cow at index 2 keeps full health.
        Assert.Equal(0.7f, Health(project, 1).Health, 4);
        Assert.Equal(1f, Health(project, 2).Health);
        Assert.True(Health(project, 0).IsInvulnerable);
        Assert.Equal(new[] { "[3.0s]", "[6.0s]", "[9.0s]" }, Regex.Matches(output, @"\[\S+\] " + Threat).Select(m => m.Value.Split(' ')[0]));
    }

    [Fact]
    public void TipIsShownOnceAtFifteenSecondsWhileNoThreatWasSeen()
    {
        // Garment 12 is worn instead of 56, and the creature at 10,0,0 is left unharmed over the
        // 30 s.
        Project project = Program.LoadArmor(12, "T-200@10,0,0");
        string output = Run(project, 30);
        Assert.Single(Regex.Matches(output, Tip));
        Assert.StartsWith("[15.0s] " + Tip, output);
        Assert.Equal(1f, Health(project, 1).Health);
    }

    [Fact]
    public void AnotherGarmentWornOverTheArmourGivesNoProtection()
    {
        Project project = Program.LoadArmor(56, "T-200@10,0,0");
        Run(project, 3);
        Assert.True(Health(project, 0).IsInvulnerable);
        // The list is innermost first, so garment 12 is now worn over garment 56.
        project.Entities[0].FindComponent<ComponentClothing>().SetClothes(ClothingSlot.Torso, new[] { 56 << 14, 12 << 14 });
        Run(project, 3);
        Assert.False(Health(project, 0).IsInvulnerable);
        // Only the check in the first 3 s run injured the threat; none follows once the outer
        // garment is on.
        Assert.Equal(0.9f, Health(project, 1).Health, 4);
    }

    [Fact]
    public void RangeIsAnOpenCubeOfHalfWidthFifty()
    {
        // A creature at exactly 50 on one axis is out of range, while one at 49.9 on every axis,
        // negative included, is in range.
        Project project = Program.LoadArmor(56, "T-300@50,0,0", "T-100@49.9,-49.9,49.9");
        Run(project, 3);
        Assert.Equal(1f, Health(project, 1).Health);
        Assert.Equal(0.9f, Health(project, 2).Health, 4);
    }

    [Fact]
    public void InRangeNonThreatClearsInvulnerabilityAtTheFifteenSecondTickAndNoTipFollows()
    {
        Project project = Program.LoadArmor(56, "T-200@10,0,0", "Cow@5,0,0");
        Run(project, 10);
        // The threat moves far away, and the cow at index 2 stays at 5,0,0.
        project.Entities[1].FindComponent<ComponentBody>().Position = new Vector3(100, 0, 0);
        // The clock stops at 14.9 s, one frame short of the 15 s check.
        string output = Run(project, 4.9);
        Assert.True(Health(project, 0).IsInvulnerable);
        output += Run(project, 20);
        Assert.False(Health(project, 0).IsInvulnerable);
        Assert.DoesNotContain(Tip, output);
    }
}
