/*
 * Converts between DateTime and Unix seconds, always treating the DateTime as UTC.
 */
namespace Common.Time;

public static class TimeConverter
{
    public static long DateTimeToUnixSeconds(DateTime dateTime)
    {
        // SpecifyKind relabels the value as UTC without shifting it, so a local time is read as if
        // it were UTC. The Unix epoch plus 90 seconds gives 90.
        return new DateTimeOffset(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc)).ToUnixTimeSeconds();
    }

    /// <summary>
    /// Extension on long; any sub-second part is lost in a round trip.
    /// </summary>
    public static DateTime UnixSecondsToDateTime(this long unixSeconds)
    {
        return DateTimeOffset.FromUnixTimeSeconds(unixSeconds).UtcDateTime;
    }
}
