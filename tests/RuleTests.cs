/*
 * Tests check, through PlayerPrefs and the shared fixture, how upgrades spend points and stop past
 * a cap, how a reset refunds points, how the death percentile and saved death counter change, and
 * when exiting awards a point. Each test calls Level(1) before asserting.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the features rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void UpgradesCostAPointAndStopOnceTheStatPassesItsMaximum()
    {
        PlayerPrefs.SetInt("points", 9);
        Level(1);
        // Ending at 6 of 9 points means three of the five 0.25 increases were paid for, and the
        // last two were refused once the cap was passed.
        for (int i = 0; i < 5; i++)
        {
            Player.IncShrink_Power(0.25f);
        }
        Assert.Equal(0.85f, Player.shrink_power, 3);
        Assert.Equal(6, Player.points);

        Player.points = 0;
        Player.IncShrink_Time(0.5f);
        Assert.Equal(1f, Player.shrink_time);
    }

    [Fact]
    public void ResetStatsRefundsTheSavedLevelOrElseOnePoint()
    {
        Level(1);
        Player.IncScan_Time(1f);
        Player.ResetStats();
        Assert.Equal(1, Player.points);
        Assert.Equal(2f, Player.scan_time);

        PlayerPrefs.SetInt("level", 4);
        Player.IncShrink_Power(0.1f);
        Player.ResetStats();
        Assert.Equal(4, Player.points);
        Assert.Equal(0.1f, Player.shrink_power);
        Assert.Equal(4, PlayerPrefs.GetInt("points"));
    }

    [Fact]
    public void DeathPercentileFallsWithTheDeathsInALevelAndTheSavedCounterWrapsAtThree()
    {
        Level(1);
        (int deaths, float min, float max)[] ranges = { (1, 80, 100), (2, 80, 85), (3, 60, 80), (6, 40, 60), (8, 20, 40), (11, 10, 20), (14, 5, 10) };
        int count = 0;
        foreach ((int deaths, float min, float max) in ranges)
        {
            for (; count < deaths; count++)
            {
                Player.PlayerDeath("notime");
            }
            string percent = Regex.Match(Menu.deathReason.text, @"^Your time is gone\. You died less than (\S+)%").Groups[1].Value;
            Assert.InRange(float.Parse(percent, CultureInfo.CurrentCulture), min, max);
            // After 3 or 6 deaths the key is gone, and GetInt falls back to 0.
            Assert.Equal(deaths % 3 != 0, PlayerPrefs.HasKey("deaths"));
            Assert.Equal(deaths % 3, PlayerPrefs.GetInt("deaths"));
        }
    }

    [Fact]
    public void ExitGivesAPointOnlyForALevelBeyondTheSavedOne()
    {
        PlayerPrefs.SetInt("level", 3);
        Level(1);
        Do("touch -1 1", "wait 1.5");
        Assert.True(Manager.exited);
        // Level 1 does not exceed the saved level 3, so no point is given.
        Assert.Equal(0, Player.points);
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
    }
}
