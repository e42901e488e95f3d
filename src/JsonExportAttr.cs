/*
 * Defines two class attributes that pair JSON sources with ScriptableObject destinations, one for
 * a single file and one for whole folders. Both may be applied several times to one class, and
 * neither is inherited by subclasses.
 */
using UnityEngine;

namespace Monster
{
    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Class), AllowMultiple = true, Inherited = false)]
    public class JsonExportAttr : System.Attribute, IJsonExportAttr
    {
        public string jsonPath;
        public string scriptablePath;

        public JsonExportAttr(string jsonPath, string scriptablePath)
        {
            this.jsonPath = jsonPath;
            this.scriptablePath = scriptablePath;
        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Class), AllowMultiple = true, Inherited = false)]
    public class JsonExportFolderAttr : System.Attribute, IJsonExportAttr
    {
        /// <summary>
        /// The constructor sets only the folder strings, so these lists stay null unless assigned.
        /// </summary>
        public System.Collections.Generic.List<string> jsonPaths;
        public System.Collections.Generic.List<string> scriptablePaths;

        public string jsonFolder;
        public string scriptableFolder;

        public JsonExportFolderAttr(string jsonFolder, string scriptableFolder)
        {      
            this.jsonFolder = jsonFolder;
            this.scriptableFolder = scriptableFolder;
        }
    }
}
