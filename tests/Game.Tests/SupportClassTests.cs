/*
 * Checks SupportClass's timer strings, which leave out days or hours, and rounding to tens: -5
 * floors to -10 and ceils to 0.
 */
using System;
using Xunit;

public class SupportClassTests
{
    [Fact]
    public void TimerStringsDropTheLargerUnitsAndRoundingToTensGoesBothWays()
    {
        Assert.Equal("2:05", SupportClass.GetTimeMinutesSecondsAsString(new TimeSpan(1, 2, 5)));
        Assert.Equal("3h 07min", SupportClass.GetTimeHoursMinutesAsString(new TimeSpan(1, 3, 7, 0)));
        Assert.Equal(40, 47.FloorToTen());
        Assert.Equal(-10, (-5).FloorToTen());
        Assert.Equal(50, 41.CeilingToTen());
        Assert.Equal(0, (-5).CeilingToTen());
    }
}
