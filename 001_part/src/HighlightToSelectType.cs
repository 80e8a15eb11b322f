/// <summary>
/// Whether highlighting a button of a UIControl also selects it (UIButton.Highlight): never, always,
/// or only while UI.usesControllers. The default, no, keeps highlight and select apart.
/// </summary>
public enum HighlightToSelectType
{
    no,
    yes,
    controller,
}
