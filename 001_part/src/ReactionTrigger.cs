/// <summary>
/// The item message a UIReaction answers. The two-way triggers play forward on the first message and
/// backward on the opposite one. UIReaction answers only Show and Hide among the page messages, so
/// the shade's one-way spellings ShowOnly and HideOnly (UIReactionShade2) are those two.
/// </summary>
public enum ReactionTrigger
{
    Show,
    Hide,
    ShowHide,
    Highlight,
    UnHighlight,
    HighlightUnHighlight,
    Select,
    UnSelect,
    SelectUnselect,

    ShowOnly = Show,
    HideOnly = Hide,
}

/// <summary>
/// Which calls a UIReaction plays for: all of them, only instant ones, or only animated ones.
/// </summary>
public enum ReactionCondition
{
    Always,
    Instant,
    NonInstant,
}
