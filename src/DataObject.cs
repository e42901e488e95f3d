/*
 * A ScriptableObject holding one value of type T, set by a cast from object and cleared by
 * Dispose, with an overridable PostProcess hook.
 */
using UnityEngine;
using System;

namespace Monster
{
    [Serializable]
    public class DataObject<T> : ScriptableObject, IJsonToScriptableExport
    {
        public T data;

        public void SetData(object data)
        {
            this.data = (T)data;
        }

        public virtual void PostProcess()
        {

        }

        public void Dispose()
        {
            data = default(T);
        }
    }
}
