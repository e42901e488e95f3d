namespace Monster
{
    // JSON 테이블 -> ScriptableObject 내보내기 속성 (JsonExportAttr, JsonExportFolderAttr)
    public interface IJsonExportAttr
    {
    }
}
