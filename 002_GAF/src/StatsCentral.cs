/// <summary>
/// Forwards named stats to KongregateGameObject.instance.SubmitStat; the one-argument overload
/// submits a value of 1.
/// </summary>
public class StatsCentral {

    public static void SubmitStat(string stat)
    {
        KongregateGameObject.instance.SubmitStat(stat, 1L);
    }

    public static void SubmitStat(string stat, int value)
    {
        KongregateGameObject.instance.SubmitStat(stat, value);
    }

    public static void SubmitStat(string stat, long value)
    {
        KongregateGameObject.instance.SubmitStat(stat, value);
    }
}
