/*
 * Field attributes that tell JsonConverter.ParseJson which JSON key fills a field and how to
 * convert its value. ParseJson finds the attribute whose lower-cased valueName equals the key and
 * calls its Call with the reader still on the key. Each subclass reads the value with the static
 * helpers here, converts it, and writes it to the field by reflection. PropertyObject recurses
 * into ParseJson for nested objects, PropertySplit turns delimited text into lists, and
 * PropertyCustom hands the raw text to a static method.
 */
using UnityEngine;
using System.Reflection;

namespace Monster
{
    /// <summary>
    /// The base class is abstract, so fields are tagged with one of the subclasses; each field
    /// takes at most one.
    /// </summary>
    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public abstract class PropertyName : System.Attribute
    {
        public System.Type key;
        public string valueName;

        public PropertyName(string valueName)
        {
            // Lower-casing here pairs with ParseJson's lower-cased key, making key matching
            // case-insensitive; this side uses the current culture.
            this.valueName = valueName.ToLower();
        }

        /// <summary>
        /// The base implementation does nothing, and PropertyData does not override it.
        /// </summary>
        public virtual void Call(System.Reflection.FieldInfo info, System.Object item, LitJson.JsonReader reader)
        {

        }

        public static string GetValue(LitJson.JsonReader reader)
        {
            if(reader.Token.ToString() == "PropertyName")
                reader.Read();
            return reader.Value.ToString();
        }

        public static bool GetValueBoolean(LitJson.JsonReader reader)
        {
            var text = GetValue(reader);
            if (text == "0" || text == "false" || text == "False")
                return false;
            else if (text == "1" || text == "true" || text == "True")
                return true;
            return System.Boolean.Parse(text);
        }

        /// <summary>
        /// Splits the same way as JsonConverter.SplitToList but converts with the invariant
        /// culture, so "0.5" becomes 0.5f in a float list on any locale.
        /// </summary>
        public static System.Collections.Generic.List<T> SplitToList<T>(System.String splitText, System.String splitPattern) where T : System.IConvertible
        {
            var vector = System.Text.RegularExpressions.Regex.Split(splitText, splitPattern);
            var list = new System.Collections.Generic.List<T>();
            for(var i = 0; i < vector.Length; i++)
                list.Add((T)System.Convert.ChangeType(vector[i], typeof(T), System.Globalization.CultureInfo.InvariantCulture));
            return list;
        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertyInt : PropertyName
    {
        public PropertyInt(string valueName) : base(valueName)
        {

        }

        public override void Call(FieldInfo info, object item, LitJson.JsonReader reader)
        {
            var value = GetValue(reader);
            // Int32.Parse throws on non-integer text such as "1.5", and nothing in ParseJson
            // catches that exception.
            var intValue = System.Int32.Parse(value);
            info.SetValue(item, intValue);

        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertyFloat : PropertyName
    {
        public PropertyFloat(string valueName) : base(valueName)
        {

        }

        public override void Call(FieldInfo info, object item, LitJson.JsonReader reader)
        {
            var floatValue = System.Single.Parse(GetValue(reader), System.Globalization.CultureInfo.InvariantCulture);
            info.SetValue(item, floatValue);
        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertyString : PropertyName
    {

        public PropertyString(string valueName) : base(valueName)
        {

        }

        public override void Call(System.Reflection.FieldInfo info, object item, LitJson.JsonReader reader)
        {                
            var value = GetValue(reader);
            info.SetValue(item, value);
        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertyBool : PropertyName
    {
        public PropertyBool(string valueName) : base(valueName)
        {

        }

        public override void Call(System.Reflection.FieldInfo info, object item, LitJson.JsonReader reader)
        {
            var value = GetValueBoolean(reader);
            info.SetValue(item, value);
        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertyEnum : PropertyName
    {
        public PropertyEnum(string valueName) : base(valueName)
        {

        }

        public override void Call(System.Reflection.FieldInfo info, object item, LitJson.JsonReader reader)
        {
            // The JSON must hold the enum's number, not its name; it is parsed as an int and
            // stored into the field by reflection.
            var value = GetValue(reader);
            var intValue = int.Parse(value);
            info.SetValue(item,  intValue);

        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertySplit : PropertyName
    {
        public string splitPattern;

        public PropertySplit(string valueName, string splitPattern) : base(valueName)
        {
            this.splitPattern = splitPattern;
        }

        // 예) 1,2,3,4,5 
        // array[0] = "1"
        // array[1] = "2"
        // array[2] = "3"
        public override void Call(System.Reflection.FieldInfo info, object item, LitJson.JsonReader reader)
        {
            // Only generic field types such as List<int> are filled; for a non-generic field the
            // value is read and then dropped.
            var value = GetValue(reader);
            if (info.FieldType.IsGenericType)
            {
                var elementType = info.FieldType.GetGenericArguments()[0];
                System.Collections.IList list = null;
                try
                {
                    // Element types other than int, float, bool and string leave list null, and
                    // the field is then set to null.
                    if(elementType == typeof(System.Int32))
                    {
                        list = SplitToList<int>(value, splitPattern);
                    }
                    else if(elementType == typeof(System.Single))
                    {
                        list = SplitToList<float>(value, splitPattern);
                    }
                    else if(elementType == typeof(System.Boolean))
                    {
                        list = SplitToList<bool>(value, splitPattern);
                    }
                    else if(elementType == typeof(System.String))
                    {
                        list = SplitToList<string>(value, splitPattern);
                    }
                    info.SetValue(item, list);
                }
                catch
                {
                    // A conversion failure is logged with the key, and the field is left
                    // unchanged.
                    Debug.LogError("check splitPattern: " + valueName);
                }
            }


        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertyCustom : PropertyName
    {
        public delegate object Function(System.Object owner, System.String name, System.String value);
        public Function func;

        public PropertyCustom(string valueName, System.Type t, string method) : base(valueName)
        {
            try
            {
                // The method must resolve to one whose signature fits Function. With
                // throwOnBindFailure false, a mismatch gives a null func. Other exceptions, such
                // as one from a missing method, are logged, and Call then skips the field.
                func = (Function)System.Delegate.CreateDelegate(typeof(Function), t.GetMethod(method), false);
            }
            catch(System.Exception e)
            {
                Debug.Log(e);
            }
        }


        public override void Call(System.Reflection.FieldInfo info, object item, LitJson.JsonReader reader)
        {
            var value = GetValue(reader);
            if (func != null)
            {
                // The converter receives the object being filled, the lower-cased key and the raw
                // text, and its return value is stored as it is.
                var obj = func(item, this.valueName, value);
                info.SetValue(item, obj);
            }
        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertyObject : PropertyName
    {
        public PropertyObject(string valueName) : base(valueName)
        {

        }


        // 예) 
        // class sprite
        // {
        //  int A;
        //  int B;
        // }
        // {"sprite" : { "A":0,"B":300 }}
        // sprite.A = 0
        // sprite.B = 300
        public override void Call(System.Reflection.FieldInfo info, object item, LitJson.JsonReader reader)
        {            
            // ParseJson reads forward from the key to the value's ObjectStart and returns at the
            // matching ObjectEnd, so the outer loop resumes at the next key.
            var obj = JsonConverter.ParseJson(reader, info.FieldType);
            info.SetValue(item, obj);

        }
    }

    [System.AttributeUsage((System.AttributeTargets)(System.AttributeTargets.Field), AllowMultiple = false, Inherited = false)]
    public class PropertyData : PropertyName
    {
        public string rootPath;
        public string ext;


        public PropertyData(string valueName, string ext, string rootPath = "") : base(valueName)
        {
            this.rootPath = rootPath;
            // An ext of "png" is stored as ".png"; rootPath defaults to an empty string.
            this.ext = "." + ext;
        }


    }
}
