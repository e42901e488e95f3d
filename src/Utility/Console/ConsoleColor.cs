/// <summary>
/// Win32 console text attribute bits: the low four bits set foreground blue, green, red and
/// intensity, and the next four bits set the background. Combined values OR these bits together, so
/// FOREGROUND_WHITE is 0x8|0x4|0x2|0x1 = 0x0F, FOREGROUND_GRAY is 0x07 and FOREGROUND_LIGHTRED is
/// 0x0C. They suit the color argument of NativeMethods.SetConsoleTextAttribute.
/// </summary>
public struct ConsoleColor
{
    public const ushort FOREGROUND_BLUE        = 0x0001;
    public const ushort FOREGROUND_GREEN       = 0x0002;
    public const ushort FOREGROUND_RED         = 0x0004;
    public const ushort FOREGROUND_INTENSITY   = 0x0008;
    public const ushort BACKGROUND_BLUE        = 0x0010;
    public const ushort BACKGROUND_GREEN       = 0x0020;
    public const ushort BACKGROUND_RED         = 0x0040;
    public const ushort BACKGROUND_INTENSITY   = 0x0080;
    
    public const ushort FOREGROUND_GRAY        = (FOREGROUND_RED | FOREGROUND_GREEN | FOREGROUND_BLUE);
    public const ushort FOREGROUND_WHITE       = (FOREGROUND_INTENSITY | FOREGROUND_RED | FOREGROUND_GREEN | FOREGROUND_BLUE);
    public const ushort FOREGROUND_LIGHTBLUE   = FOREGROUND_INTENSITY | FOREGROUND_BLUE;
    public const ushort FOREGROUND_LIGHTGREEN  = FOREGROUND_INTENSITY | FOREGROUND_GREEN;
    public const ushort FOREGROUND_LIGHTRED    = FOREGROUND_INTENSITY | FOREGROUND_RED;
}
