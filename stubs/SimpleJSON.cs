// Stand-in for the SimpleJSON library, which no registry serves: only the members that this
// project calls, with parsing and writing handed on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Text that is not JSON gives null.
        /// </summary>
        public static JSONNode Parse(string Text)
        {
            try
            {
                return JSONNode.Wrap(JToken.Parse(Text));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A JSON value of any kind, over the Newtonsoft.Json token that holds it.
    /// </summary>
    public class JSONNode : IEnumerable<JSONNode>
    {
        internal readonly JToken Token;

        internal JSONNode(JToken Token)
        {
            this.Token = Token;
        }

        internal static JSONNode Wrap(JToken Token)
        {
            if (Token is JObject Object)
            {
                return new JSONObject(Object);
            }
            if (Token is JArray Array)
            {
                return new JSONArray(Array);
            }
            return Token == null ? null : new JSONNode(Token);
        }

        /// <summary>
        /// The member of an object; null where the key is missing or this is no object.
        /// </summary>
        public JSONNode this[string Key]
        {
            get { return JSONNode.Wrap((this.Token as JObject)?[Key]); }
        }

        /// <summary>
        /// On an object, adding under a key that exists replaces its value.
        /// </summary>
        public void Add(string Key, JSONNode Value)
        {
            ((JObject)this.Token)[Key] = Value == null ? JValue.CreateNull() : Value.Token;
        }

        public int Count
        {
            get { return (this.Token as JContainer)?.Count ?? 0; }
        }

        public bool IsArray
        {
            get { return this.Token is JArray; }
        }

        public bool IsObject
        {
            get { return this.Token is JObject; }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public string Value
        {
            get { return this.Token.Type == JTokenType.Null ? null : this.Token.ToString(); }
        }

        public bool AsBool
        {
            get { return this.Token.Type == JTokenType.Boolean ? (bool)this.Token : false; }
        }

        public int AsInt
        {
            get { return this.Token.Type == JTokenType.Integer ? (int)this.Token : 0; }
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return this.Token.Children().Select(JSONNode.Wrap).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public override string ToString()
        {
            return this.Token.ToString(Formatting.None);
        }

        /// <summary>
        /// Written over several lines, each level indented by Indent.
        /// </summary>
        public string ToString(string Indent)
        {
            using (StringWriter Text = new StringWriter())
            using (JsonTextWriter Writer = new JsonTextWriter(Text))
            {
                Writer.Formatting = Formatting.Indented;
                Writer.IndentChar = Indent[0];
                Writer.Indentation = Indent.Length;
                this.Token.WriteTo(Writer);
                Writer.Flush();
                return Text.ToString();
            }
        }

        public static implicit operator JSONNode(string Value)
        {
            return new JSONNode(Value == null ? JValue.CreateNull() : new JValue(Value));
        }

        public static implicit operator JSONNode(int Value)
        {
            return new JSONNode(new JValue(Value));
        }

        public static implicit operator JSONNode(bool Value)
        {
            return new JSONNode(new JValue(Value));
        }
    }

    public class JSONObject : JSONNode
    {
        public JSONObject() : base(new JObject())
        {
        }

        internal JSONObject(JObject Object) : base(Object)
        {
        }
    }

    public class JSONArray : JSONNode
    {
        public JSONArray() : base(new JArray())
        {
        }

        internal JSONArray(JArray Array) : base(Array)
        {
        }
    }
}
