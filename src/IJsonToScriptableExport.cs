namespace Monster
{
    // JSON 테이블에서 읽은 데이터를 담는 ScriptableObject (DataObject<T>)
    public interface IJsonToScriptableExport
    {
        void SetData(object data);
        void PostProcess();
        void Dispose();
    }
}
