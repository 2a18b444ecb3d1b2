/*
 * Declares an enum of three time units: minutes, hours and days.
 */
namespace AutoUpgradeLib
{
    public enum RemindLaterFormat
    {
        Minutes,
        Hours,
        Days
    }
}
