/// <summary>
/// Paths for opening a history view; eOPENPATH_END is 3, one past the last.
/// </summary>
public enum eHistoryOpenPath
{
    eOPENPATH_DEFAULT = 0,
    eOPENPATH_NEW,
    eOPENPATH_CHARACTER_OPEN,
    eOPENPATH_END,
}
