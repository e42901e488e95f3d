/*
 * Builds objects from LitJson token streams by reflection. ParseJson creates an instance of the
 * requested type, fills list types element by element, and for JSON objects matches each key to a
 * field carrying a PropertyName attribute. That attribute's Call reads the value and stores it.
 * Nested objects come back through PropertyObject, which calls ParseJson again on the same reader,
 * so one reader is shared down the recursion and each call returns as soon as its closing token is
 * read. The remaining methods read the current value as text, number or boolean, and split
 * delimited strings into typed lists.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Reflection;

namespace Monster
{
    public static class JsonConverter
    {
        /// <summary>
        /// The path is loaded through Resources.Load as a TextAsset.
        /// </summary>
        public static object ToObjectByLoad(string path, System.Type t)
        {
            var textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            LitJson.JsonReader reader = new LitJson.JsonReader(textAsset.text);
            return ParseJson(reader, t);
        }

        public static object ToObjectByString(string text, System.Type t)
        {
            LitJson.JsonReader reader = new LitJson.JsonReader(text);
            return ParseJson(reader, t);
        }

        /// <summary>
        /// The type t needs a parameterless constructor for Activator.CreateInstance. The loop
        /// reads forward until an array or object starts, so the reader may start on a key or
        /// before the first token. The call returns at that container's closing token, or at the
        /// end of input.
        /// </summary>
        public static object ParseJson(LitJson.JsonReader reader, System.Type t)
        {
            object item = System.Activator.CreateInstance(t);
            System.Type itemType = item.GetType();

            do
            {
                if (reader.Token == LitJson.JsonToken.ArrayStart)
                {
                    while (reader.Read())
                    {
                        if (reader.Token == LitJson.JsonToken.ArrayEnd)
                            return item;

                        // Elements are parsed only when the target type is generic, using its
                        // first type argument and the IList interface. Each element call starts on
                        // the element's first token, so an object element is read up to its own
                        // ObjectEnd.
                        if (itemType.IsGenericType)
                        {
                            var elementType = itemType.GetGenericArguments()[0];
                            var list = item as System.Collections.IList;                            
                            list.Add(ParseJson(reader, elementType));
                        }
                    }
                }
                else if (reader.Token == LitJson.JsonToken.ObjectStart)
                {
                    int startIdx = 0;
                    // Non-public fields are included, so private fields can be filled too.
                    var fields = itemType.GetFields(System.Reflection.BindingFlags.Instance |
                                                    System.Reflection.BindingFlags.Public |
                                                    System.Reflection.BindingFlags.NonPublic);
                    while (reader.Read())
                    {
                        if (reader.Token == LitJson.JsonToken.ObjectEnd)
                            return item;

                        // 확인이 없는 데이터는 스킵합니다.
                        System.Reflection.FieldInfo fieldInfo = null;

                        bool findField = false;
                        PropertyName customAttr = null;
                        // The search starts just past the last matched field and then wraps around
                        // to the start. JSON whose keys follow the field declaration order finds
                        // each field on the first try. Example: with fields id, name, hp and keys
                        // in that order, id matches at 0 and startIdx becomes 1, then name matches
                        // at 1, and so on.
                        int startIdxReady = startIdx;

                        for(int i=startIdxReady; i< fields.Length; i++)
                        {
                            fieldInfo = fields[i];
                            try
                            {
                                var customAttributes = fieldInfo.GetCustomAttributes(typeof(PropertyName), false);
                                customAttr = (customAttributes.Length > 0) ? customAttributes[0] as PropertyName : null;
                            }
                            catch(System.Exception e)
                            {
                                Debug.LogError(e);
                            }
                            

                            // The key is lower-cased with the invariant culture, and valueName was
                            // lower-cased in the attribute constructor. So "HP" in the JSON
                            // matches PropertyInt("Hp").
                            if (customAttr != null && reader.Value.ToString().ToLowerInvariant() == customAttr.valueName)
                            {
                                // The post-increment assigns the old value of i; the startIdx++ in
                                // the matched branch below then moves it one past the match.
                                startIdx = i++;
                                findField = true;
                                break;
                            }

                            fieldInfo = null;
                        }

                        if(findField == false)
                        {
                            for(int i=0; i<startIdxReady; i++)
                            {
                                fieldInfo = fields[i];
                                try
                                {
                                    var customAttributes = fieldInfo.GetCustomAttributes(typeof(PropertyName), false);
                                    customAttr = (customAttributes.Length > 0) ? customAttributes[0] as PropertyName : null;
                                }
                                catch (System.Exception e)
                                {
                                    Debug.LogError(e);
                                }


                                if (customAttr != null && reader.Value.ToString().ToLowerInvariant() == customAttr.valueName)
                                {
                                    startIdx = i++;
                                    findField = true;
                                    break;
                                }

                                fieldInfo = null;
                            }
                        }

                        // An unknown key is skipped together with its value. One Read reaches the
                        // value, and a nested array or object is consumed by depth counting until
                        // its matching end, so its inner keys are never matched against this
                        // type's fields.
                        if (fieldInfo == null)
                        {
                            reader.Read();
                            if (reader.Token == LitJson.JsonToken.ArrayStart || reader.Token == LitJson.JsonToken.ObjectStart) {
                                int depth = 1;
                                while (depth > 0 && reader.Read()) {
                                    if (reader.Token == LitJson.JsonToken.ArrayStart || reader.Token == LitJson.JsonToken.ObjectStart)
                                        depth++;
                                    else if (reader.Token == LitJson.JsonToken.ArrayEnd || reader.Token == LitJson.JsonToken.ObjectEnd)
                                        depth--;
                                }
                            }
                        }
                        else
                        {
                            startIdx++;
                            // Call starts with the reader on the key token; each attribute type
                            // reads its own value from there.
                            customAttr.Call(fieldInfo, item, reader);
                        }
                    }
                }
            }
            while (reader.Read());

            return item;
        }

        /// <summary>
        /// When the reader is on a key token, this advances to its value, detected by the token's
        /// enum name. It returns the text of that scalar value.
        /// </summary>
        public static string GetValue(LitJson.JsonReader reader)
        {
            if (reader.Token.ToString() == "PropertyName")
                reader.Read();
            return reader.Value.ToString();
        }

        public static int GetValueInt(LitJson.JsonReader reader)
        {
            return int.Parse(GetValue(reader));
        }

        public static long GetValueLong(LitJson.JsonReader reader)
        {
            return long.Parse(GetValue(reader));
        }

        /// <summary>
        /// Accepts 0, 1 and lower- or capital-case true and false directly. Anything else goes to
        /// Boolean.Parse, which throws on text it cannot read.
        /// </summary>
        public static bool GetValueBoolean(LitJson.JsonReader reader)
        {
            var text = GetValue(reader);
            if (text == "0" || text == "false" || text == "False")
                return false;
            else if (text == "1" || text == "true" || text == "True")
                return true;
            return Boolean.Parse(text);
        }

        public static float GetValueFloat(LitJson.JsonReader reader)
        {
            // The invariant culture makes "1.5" parse the same way on devices whose locale uses a
            // decimal comma.
            return float.Parse(GetValue(reader), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// splitPattern is a regular expression, so characters such as '|' or '.' must be escaped;
        /// "1,2,3" with "," gives 1, 2 and 3. Conversion here uses the current culture, unlike
        /// PropertyName.SplitToList.
        /// </summary>
        public static System.Collections.Generic.List<T> SplitToList<T>(String splitText, String splitPattern) where T : IConvertible
        {
            var vector = System.Text.RegularExpressions.Regex.Split(splitText, splitPattern);
            var list = new System.Collections.Generic.List<T>();
            
            for (var i = 0; i < vector.Length; i++)
                list.Add((T)Convert.ChangeType(vector[i], typeof(T)));

            return list;
        }
    }
}
