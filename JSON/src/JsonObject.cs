using System;
using System.Collections;
using System.Collections.Generic;

namespace JSON
{
    /**
     * Contains properties and values of the JSON object.
     * To get a proeprty value, call the object indexer with the property name. 
    **/
    public class JsonObject
    {
        /// <summary>
        /// Keys stay sorted by ordinal comparison, so ToString and the index indexer list
        /// properties in key order, not input order.
        /// </summary>
        private SortedList _Properties;

        /**
         * Create a new instance of JSONObject from the provided string.
        **/
        public JsonObject(string JsonString)
        {
            _Properties = new SortedList();

            // The first '{' and the last '}' bound the object, so any text before or after them is
            // ignored.
            int StartPos = JsonString.IndexOf("{");
            int EndPos = -1;

            for (int i = JsonString.Length - 1; i >= 0; i--)
                if (JsonString[i] == '}') {
                    EndPos = i;
                    break;
                }

            //Check to make sure JSON is valid
            if (StartPos == -1 || EndPos == -1)
                throw new ArgumentException("Cannot convert invalid JSON String to Json Object");

            // Cut off the opening and closing brackets, and the whitespace inside them
            JsonString = JsonString.Substring(StartPos + 1, EndPos - StartPos - 1).Trim();

            // Split by the comma; remove the comma only if it is not between two quotes
            int LastIndex = 0;
            bool InsideString = false;
            List<string> objectStrings = new List<string>();
            // This pass splits at every comma outside quotes, including commas inside nested
            // objects and arrays; the loop below joins those pieces back together.
            for (int j = 0; j < JsonString.Length; j++)
            {
                // Prevent issues with JSON/C# escape characters
                if (JsonString[j] == '\\')
                {
                    // Skips the character after a backslash, so an escaped quote does not flip
                    // InsideString and an escaped backslash does not escape the quote after it.
                    j++;
                    continue;
                }

                // Determine if comma is in a string or not
                if (JsonString[j] == '"')
                    InsideString = !InsideString;

                // If comma is not within a string, add substring to List
                if (JsonString[j] == ',' && !InsideString)
                {
                    // Pieces keep their leading whitespace; FormatJsonProperty trims a value such
                    // as " 5".
                    objectStrings.Add(JsonString.Substring(LastIndex, j - LastIndex));
                    LastIndex = j + 1;
                }

                // If this is the last character, return the last substring
                if (j == JsonString.Length - 1)
                    objectStrings.Add(JsonString.Substring(LastIndex));

            } // for

            // Iterate through strings
            for (int i = 0; i < objectStrings.Count; i++)
            {
                // Parse property name
                string property = objectStrings[i];
                int propStart = property.IndexOf('"');
                // The name is the text between the first two quotes of the piece.
                int propEnd = property.IndexOf('"', propStart + 1);

                // Parse property value
                int valueStart = property.IndexOf(':', propEnd + 1);
                // Everything after the first ':' following the name is the value, including nested
                // content.
                string value = property.Substring(valueStart + 1);

                //Check for arrays or inner objects, which must contain at least 2 elements
                int innerLoopsCount = 0;
                bool insideString2 = false;
                JsonHelper.CheckString(value, ref innerLoopsCount, ref insideString2);
                // A positive depth means the value opened more brackets than it closed, so
                // following pieces are appended until it returns to zero.
                while (innerLoopsCount > 0)
                {
                    i++;
                    // The comma removed by the split is restored, so nested text is rebuilt as it
                    // was.
                    value = value + "," + objectStrings[i];
                    JsonHelper.CheckString(objectStrings[i], ref innerLoopsCount, ref insideString2);
                }

                // Add property to object
                _Properties.Add(property.Substring(propStart + 1, propEnd - propStart - 1), JsonHelper.FormatJsonProperty(value));

            } // for
        } // JSONObject

        
        // Indexer, retrieve value of property
        public object this[string Key]
        {
            get {
                // A missing key gives null, the same result as a key whose value is null.
                if (_Properties.ContainsKey(Key))
                    return _Properties[Key];
                else
                    return null;
            }
        }

        public object this[int index]
        {
            get {
                // The index counts in sorted key order, not input order.
                return _Properties.GetByIndex(index);
            }
        }

        public SortedList Properties
        {
            get {
                return _Properties;
            }
        }


        public override string ToString()
        {
            string outStr = "";

            outStr += "{";

            for (int i = 0; i < Properties.Count; i++) {
                // Print key
                outStr += string.Format("\"{0}\":", Properties.GetKey(i));

                // Print value
                outStr += JsonHelper.WriteJsonValue(Properties.GetByIndex(i));

                // Print comma
                if (i < Properties.Count - 1)
                    outStr += ",";
            }

            outStr += "}";

            return outStr;
        }


    } // JsonObject
} // namespace
