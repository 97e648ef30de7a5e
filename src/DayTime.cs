/// <summary>
/// The two phases of DayCycle.
/// </summary>
public enum DayTime
{
    Day,
    Night
}
