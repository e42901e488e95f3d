/// <summary>
/// Three vertical base positions for effects: Bottom 0, Center 1, Top 2.
/// </summary>
public enum EffectBaseY
{
    Bottom = 0,
    Center,
    Top,
}
