/*
 * Provides editor-style helpers for files, types and scene objects. Collect runs one recursive
 * directory search per wildcard pattern and passes each matching path to a caller callback, which
 * can stop the walk. GetTypesInScripts scans the loaded script assemblies for concrete types that
 * derive from a class or implement an interface, and can also require an attribute.
 * GetAllObjectsInScene lists loaded GameObjects, leaving out some hidden ones. The only shared
 * state is the static callback field, which Collect sets while a walk runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using System;


namespace Monster
{
    public class AssetUtil
    {
        /// <summary>
        /// Holds the callback only while Collect runs, and is reset to null when the walk finishes
        /// normally.
        /// </summary>
        static OnSearchedFile onSearchedFile;
        public delegate bool OnSearchedFile(string path, int currCnt, int maxCount);
                
        public AssetUtil()
        {
        }


        /// <summary>
        /// Each pattern in the '|'-separated filter gets its own recursive search, and currCnt and
        /// maxCount restart for each pattern. For "*.prefab|*.asset" with 3 prefabs and 5 assets,
        /// the callback sees counts 0 to 2 of 3, then 0 to 4 of 5. A file that matches two patterns
        /// is reported twice, and a null callback skips scanning entirely.
        /// </summary>
        public static void Collect(string path, string filter, OnSearchedFile callback)
        {
            if (callback != null)
            {
                onSearchedFile = callback;

                var filters = filter.Split('|');

                for(int i=0; i<filters.Length; i++)
                {
                    var allfiles = Directory.GetFiles(path, filters[i], SearchOption.AllDirectories);
                    var maxFiles = allfiles.Length;
                    for (int j = 0; j < maxFiles; j++)
                    {
                        var result = onSearchedFile(allfiles[j], j, maxFiles);
                        // Returning false from the callback ends the whole Collect, including any
                        // patterns not yet searched.
                        if (result == false)
                            return;
                    }
                }


            }

            onSearchedFile = null;
        }


        public static List<Type> GetTypesInScripts(Type baseClass, Type attrType = null)
        {
            List<Type> types = new List<Type>();

            Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblys.Length; ++i)
            {
                // Only assemblies whose full name starts with "Assembly-" are searched, which are
                // Unity's compiled script assemblies.
                if (assemblys[i].FullName.StartsWith("Assembly-") == false)
                    continue;

                Type[] typeArray = assemblys[i].GetTypes();
                for (int j = 0; j < typeArray.Length; ++j)
                {
                    // Abstract and generic types are skipped, so every returned type is concrete
                    // and non-generic.
                    if (typeArray[j].IsAbstract || typeArray[j].IsGenericType)
                        continue;

                    // 부모클래스가 인터페이스인경우.
                    if (baseClass.IsInterface)
                    {
                        Type[] interfaces = typeArray[j].GetInterfaces();
                        for (int k = 0; k < interfaces.Length; ++k)
                        {
                            // GetInterfaces also returns interfaces inherited from base types, and
                            // the test is exact equality; the break below stops a type from being
                            // added twice.
                            if (interfaces[k] == baseClass)
                            {
                                // Attribute 가 필요한 class 의 경우.
                                if (attrType != null && typeArray[j].GetCustomAttributes(attrType, false).Length == 0)
                                    continue;

                                types.Add(typeArray[j]);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // IsSubclassOf is false for baseClass itself, so the base class never
                        // appears in its own result. The attribute check passes false for inherit,
                        // so the attribute must be declared on the type itself.
                        if (typeArray[j].IsSubclassOf(baseClass) == false)
                            continue;

                        // Attribute 가 필요한 class 의 경우.
                        if (attrType != null && typeArray[j].GetCustomAttributes(attrType, false).Length == 0)
                            continue;

                        types.Add(typeArray[j]);
                    }
                }
            }

            return types;
        }

        public static List<GameObject> GetAllObjectsInScene(bool bOnlyRoot)
        {
            GameObject[] go = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
            
            List<GameObject> objectsInScene = new List<GameObject>();

            foreach (GameObject go2 in go)
            {
                if (bOnlyRoot && go2.transform.parent != null)
                    continue;

                // The hideFlags test is exact equality, so objects with any other flag
                // combination, such as HideInHierarchy alone, are still listed.
                if (go2.hideFlags == HideFlags.NotEditable || go2.hideFlags == HideFlags.HideAndDontSave)
                    continue;

                objectsInScene.Add(go2);
            }
            return objectsInScene;
        }
    }

}
