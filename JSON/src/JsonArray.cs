using System;
using System.Collections;
using System.Collections.Generic;

namespace JSON
{
    /**
     * Contains properties and values of the JSON array.
    **/
    public class JsonArray : JsonHelper
    {
        /// <summary>
        /// An array holds its object elements, its plain value elements and its "key":value
        /// elements in separate collections, so their original order between the kinds is lost.
        /// </summary>
        private List<JsonObject> _JsonObjects;
        private List<object> _Values;
        private SortedList _Properties;

        // Constructor, create instance from the provided string.
        public JsonArray(string JsonString)
        {
            _Properties = new SortedList();
            _JsonObjects = new List<JsonObject>();
            _Values = new List<object>();

            // Get rid of whitespace
            JsonString = JsonString.Replace("\r", "");
            // Line breaks and tabs are removed everywhere, including inside string values.
            JsonString = JsonString.Replace("\n", "");
            JsonString = JsonString.Replace("\t", "");

            // Get string inside array
            int StartPos = JsonString.IndexOf("[");
            int EndPos = -1;

            for (int i = JsonString.Length - 1; i >= 0; i--)
                if (JsonString[i] == ']') {
                    EndPos = i;
                    break;
                }

            if (StartPos == -1 || EndPos == -1)
                throw new ArgumentException("Cannot convert invalid JSON String to Json Array");

            // Parse JSON string
            JsonString = JsonString.Substring(StartPos + 1, EndPos - StartPos - 1).Trim();              // Get string inside brackets
            // Empty array, also with whitespace alone between the brackets
            if (JsonString == "")
                return;

            // The split also breaks at commas inside strings and nested brackets; CheckString
            // rejoins the pieces.
            string[] objectStrings = JsonString.Split(new char[] { ',' }); 

            for (int i = 0; i < objectStrings.Length; i++)
            {
                string s = objectStrings[i];

                // Check for top-level commas inside JSON array
                int loopsCount = 0;
                bool insideString = false;
                CheckString(s, ref loopsCount, ref insideString);
                // The pieces are joined until the brackets balance and the quotes close, so a nested
                // object or array, or a string with a comma, stays whole.
                while (loopsCount > 0 || insideString)
                {
                    i++;
                    s = s + "," + objectStrings[i];
                    CheckString(objectStrings[i], ref loopsCount, ref insideString);

                } // while

                // Elements written after ", " begin with whitespace
                s = s.Trim();

                // If not an object:
                if (s[0] != '{')
                {
                    int keyStart = s.IndexOf('"');
                    int keyEnd = s.IndexOf('"', keyStart + 1);
                    int valueStart = s.IndexOf(':', keyEnd + 1);

                    // An element with no "key": in front of it is a plain value
                    if (s[0] != '"' || valueStart == -1)
                    {
                        _Values.Add(FormatJsonProperty(s));
                        continue;
                    }

                    string key = s.Substring(keyStart + 1, keyEnd - keyStart - 1);
                    string value = s.Substring(valueStart + 1);

                    // SortedList.Add throws on a duplicate key, so two elements with the same key
                    // make the array fail to parse.
                    Properties.Add(key, FormatJsonProperty(value));
             
                }
                // If an object:
                else
                    _JsonObjects.Add((JsonObject) FormatJsonProperty(s));

            } //for

        } // JsonArray


        public List<JsonObject> JsonObjects
        {
            get {return _JsonObjects;}
        }

        public List<object> Values
        {
            get {return _Values;}
        }

        public object this[string Key]
        {
            get {
                if (_Properties.ContainsKey(Key))
                    return _Properties[Key];
                else
                    return null;
            }
        }

        public object this[int index]
        {
            get { return _Properties.GetByIndex(index); }
        }

        public SortedList Properties
        {
            get {return _Properties;}
        }

        public override string ToString()
        {
            // Pretend there are commas until we are near the end of the array
            int propCount = Properties.Count + JsonObjects.Count + Values.Count;

            string s = "";

            s += "[";

            // Print JSON objects first
            int count = 0;
            foreach (JsonObject jo in JsonObjects)
            {
                s += jo.ToString();
                count++;

                if (count < propCount)
                    s += ",";
            }

            // Print plain values second
            foreach (object v in Values)
            {
                s += WriteJsonValue(v);
                count++;

                if (count < propCount)
                    s += ",";
            }

            // Print properties third
            for (int i = 0; i < Properties.Count; i++)
            {

                // Print key
                s += string.Format("\"{0}\":", Properties.GetKey(i));

                // Print value
                s += WriteJsonValue(Properties.GetByIndex(i));

                // Print comma
                if (i < Properties.Count - 1)
                    s += ",";
            }

            s += "]";

            return s;
        } // ToString


    }
} // namespace
