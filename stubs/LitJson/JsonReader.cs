// Stand-in for LitJson's LitJson.JsonReader and JsonToken (LitJson replacement): a token stream read through Newtonsoft.Json.
using System;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace LitJson
{
    public enum JsonToken
    {
        None,
        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }

    // Reads JSON text token by token. Token and Value are as LitJson gives them: integers that fit in an
    // int are Int (an int value), bigger ones Long (a long value), other numbers Double, then String, Boolean, Null.
    public class JsonReader
    {
        private readonly string text;
        private readonly JsonTextReader inner;
        private int[] lineStarts;
        private int rawPos = -1;      // NextChar's cursor in text; -1: not yet placed after the current token
        private bool closed;

        public JsonReader(string json_text)
        {
            if (json_text == null) throw new ArgumentNullException(nameof(json_text));
            text = json_text;
            inner = new JsonTextReader(new StringReader(text))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double,
                SupportMultipleContent = true,
                MaxDepth = null
            };
        }

        /// <summary>
        /// This drains the whole reader at once, and a null reader throws NullReferenceException.
        /// LitJson reads from it only as tokens are asked for, and throws ArgumentNullException for
        /// null.
        /// </summary>
        public JsonReader(TextReader reader) : this(reader.ReadToEnd()) { }

        public JsonToken Token { get; private set; }

        public object Value { get; private set; }

        // Moves to the next token; false at the end of the input (Token is then None).
        public bool Read()
        {
            Token = JsonToken.None;
            Value = null;
            rawPos = -1;
            if (closed) return false;
            while (inner.Read())
            {
                if (inner.TokenType == Newtonsoft.Json.JsonToken.Comment || inner.TokenType == Newtonsoft.Json.JsonToken.Undefined)
                    continue;
                TakeCurrent();
                return true;
            }
            return false;
        }

        public void Close()
        {
            closed = true;
            inner.Close();
        }

        // The next raw character of the text after the current token (after a property name: after its ':'),
        // or -1 at the end of the text. It has a cursor of its own and does not move the token stream.
        public int NextChar()
        {
            if (rawPos < 0) rawPos = CurrentOffset();
            return rawPos < text.Length ? text[rawPos++] : -1;
        }

        internal JsonTextReader Inner => inner;

        // Sets Token and Value from the Newtonsoft reader's current token.
        internal void TakeCurrent()
        {
            object v = inner.Value;
            switch (inner.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartObject: Token = JsonToken.ObjectStart; v = null; break;
                case Newtonsoft.Json.JsonToken.EndObject: Token = JsonToken.ObjectEnd; v = null; break;
                case Newtonsoft.Json.JsonToken.StartArray: Token = JsonToken.ArrayStart; v = null; break;
                case Newtonsoft.Json.JsonToken.EndArray: Token = JsonToken.ArrayEnd; v = null; break;
                case Newtonsoft.Json.JsonToken.PropertyName: Token = JsonToken.PropertyName; break;
                case Newtonsoft.Json.JsonToken.String: Token = JsonToken.String; break;
                case Newtonsoft.Json.JsonToken.Boolean: Token = JsonToken.Boolean; break;
                case Newtonsoft.Json.JsonToken.Null:
                case Newtonsoft.Json.JsonToken.Undefined: Token = JsonToken.Null; v = null; break;
                case Newtonsoft.Json.JsonToken.Float: Token = JsonToken.Double; v = Convert.ToDouble(v); break;
                case Newtonsoft.Json.JsonToken.Integer:
                    if (v is BigInteger big) { Token = JsonToken.Double; v = (double)big; }
                    else
                    {
                        long l = Convert.ToInt64(v);
                        if (l >= int.MinValue && l <= int.MaxValue) { Token = JsonToken.Int; v = (int)l; }
                        else { Token = JsonToken.Long; v = l; }
                    }
                    break;
                default: Token = JsonToken.None; v = null; break;
            }
            Value = v;
        }

        // Offset in text just after what the Newtonsoft reader has consumed (from its line and column).
        private int CurrentOffset()
        {
            if (lineStarts == null)
            {
                var starts = new System.Collections.Generic.List<int> { 0 };
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    if (text[i] == '\r' || text[i] == '\n') starts.Add(i + 1);
                }
                lineStarts = starts.ToArray();
            }
            int line = Math.Clamp(inner.LineNumber, 1, lineStarts.Length);
            return Math.Min(lineStarts[line - 1] + inner.LinePosition, text.Length);
        }
    }
}
