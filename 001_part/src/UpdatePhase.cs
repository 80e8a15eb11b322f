/// <summary>
/// The frame phase a PuppetAction runs in. PuppetMaster keeps three lists (Update, Fixed, Late), so
/// every other spelling the game uses is an alias of one of them: the "main", "before" and "first"
/// names run in Update, the "late" and "post" names in Late, the "fixed" names in Fixed. Order inside
/// a phase comes from the action's order. Update comes first, so default(UpdatePhase)
/// (MainCharStateDrill.cs:154) is Update.
/// </summary>
public enum UpdatePhase
{
    Update,
    Fixed,
    Late,
    None,

    // Update
    UPDATE = Update,
    update = Update,
    Main = Update,
    MAIN = Update,
    UPDATE_FIRST = Update,
    early = Update,
    before = Update,
    BEFORE_EVERYTHING = Update,
    INSTANT = Update,

    // Late
    LATE = Late,
    late = Late,
    LateUpdate = Late,
    lateUpdate = Late,
    POST_MAIN = Late,
    LATE_INTERVAL_BEFORE_TIMESCALED = Late,
    LATE_INTERVAL_AFTER_TIMESCALED = Late,

    // Fixed
    FIXED = Fixed,
    FixedUpdate = Fixed,
}
