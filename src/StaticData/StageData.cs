/// <summary>
/// 스테이지 해금 설정


/// </summary>
internal struct GameModeUnlockStage
{
    /// <summary>
    /// Stage ids that unlock each mode; being const, callers embed the values at compile time.
    /// </summary>
    public const int PVP        = 20114;
    public const int Survivor   = 30114;
    public const int Boss       = 50114;
}
