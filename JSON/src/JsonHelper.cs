using System;
using System.Globalization;
using System.Net;
using System.Collections;
using System.Collections.Generic;

namespace JSON
{
    /**
     * Contains methods associated with the JSON parser.
    **/
    public class JsonHelper
    {
        /**
         * Checks a string for inner brackets.
         * @param s The string to be checked.
         * @param InnerLoopsCount The current nesting depth of brackets.
         * @param InsideString Whether the character is in a string.
        **/
        internal static void CheckString(string s, ref int InnerLoopsCount, ref bool InsideString)
        {
            // Depth and the in-string flag are passed by ref so one count can span several pieces
            // of a split value.
            for (int i = 0; i < s.Length; i++)
            {
                // Prevent issues with JSON/C# escape characters
                if (i != s.Length-1 && s[i] == '\\')
                {
                    // The escaped character is skipped, so an escaped quote cannot end a string
                    // early and an escaped backslash cannot escape the quote after it.
                    i++;
                    continue;
                }

                // Keep track of whether we are inside a string or not
                if (s[i] == '"')
                    InsideString = !InsideString;

                // If not inside a string, update LoopsCount if needed
                if (!InsideString)
                {
                    // Brackets count only outside quotes; for example, "{\"a\":[1" raises the
                    // depth to 2.
                    if (s[i] == '{' || s[i] == '[')
                        InnerLoopsCount++;
                    else if (s[i] == '}' || s[i] == ']')
                        InnerLoopsCount--;

                } // if
            } // for
        } // CheckString

        /**
         * Replaces \n and \r in strings with spaces and decodes \u escapes.
        **/
        internal static string TrimString(string s)
        {
            string s2 = "";

            for (int i = 0; i < s.Length; i++ )
            {
                // A backslash followed by anything other than n, r or u is dropped, and the
                // character after it is kept as it is, so \\ gives one backslash.
                if (s[i] == '\\')
                {
                    // Newline or carriage return
                    if (s[i + 1] == 'n' || s[i + 1] == 'r')
                    {
                        // Line breaks inside strings become a single space rather than a newline.
                        s2 += " ";
                        i++;
                    }
                    // Unicode characters
                    else if (s[i + 1] == 'u')
                    {
                        string s3 = s.Substring(i + 2, 4);
                        int num = int.Parse(s3, System.Globalization.NumberStyles.AllowHexSpecifier);
                        s2 += System.Convert.ToChar(num);

                        i += 5;
                    }
                    else
                    {
                        s2 += s[i + 1];
                        i++;
                    }
                }
                else
                    s2 += s[i];
            }

            return s2;
        }

        /**
         * Returns a value depending on the formatting of the string.
         * Used for formatting strings in the JSON object format.
        **/
        internal static object FormatJsonProperty(string JsonString)
        {
            try
            {
                // Whitespace around the value, as pretty-printed JSON has it, is not part of it
                JsonString = JsonString.Trim();

                //Checking to see whether the string is an array
                if (JsonString[0]=='[' && JsonString[JsonString.Length-1]==']')
                {
                    return new JsonArray(JsonString);

                //Checking whether the string is another Json Object
                } else if (JsonString[0]=='{' && JsonString[JsonString.Length-1]=='}')
                {
                    return new JsonObject(JsonString);
                    
                //Given string is just an ordinary string
                } else if (JsonString[0]=='"' && JsonString[JsonString.Length-1]=='"')
                {
                    string s = JsonString.Substring(1, JsonString.Length - 2);
                    return TrimString(s);

                // Determine the type of the object
                }  else
                {
                    //Check for the keyword true
                    if (JsonString == "true")
                        return true;

                    //Check for the keyword false
                    else if (JsonString == "false")
                        return false;

                    //Check for the keyword null
                    else if (JsonString == "null")
                        return null;

                    else if (JsonString.Contains("."))
                        return System.Convert.ToDouble(JsonString, CultureInfo.InvariantCulture);

                    else
                    {
                        //Could be either an Int32 or Int64
                        try
                        {
                            // Values without a '.' try Int32 first; for example, 3000000000
                            // overflows Int32 and is returned as Int64.
                            return System.Convert.ToInt32(JsonString);
                        } catch (Exception)
                        {
                            return System.Convert.ToInt64(JsonString);
                        }

                    } // else
                } // else
            } catch (Exception e)
            {
                // Any failure, including an empty value whose first character does not exist, is
                // reported as an ArgumentException that quotes the value.
                throw new ArgumentException(string.Format("{0}, JSON syntax error near \"{1}\"", e.Message, JsonString));
            }

        } // FormatJsonProperty

        /**
         * Writes a value back as JSON text, the other way from FormatJsonProperty.
         * Backslashes and quotes in strings are escaped, so the text parses back the same way.
        **/
        internal static string WriteJsonValue(object value)
        {
            if (value == null)
                return "null";
            else if (value.GetType() == typeof(string))
                return string.Format("\"{0}\"", ((string)value).Replace("\\", "\\\\").Replace("\"", "\\\""));
            else if (value is bool)
                return (bool)value ? "true" : "false";
            else
                return Convert.ToString(value, CultureInfo.InvariantCulture);
        }


        public static string JsonToHtml(JsonObject JO)
        {
            return OutputJson(JO,0);

        }

        
        private static string OutputJson(JsonObject JO, int level) {

            string msg = "";

            //Output the properties of the object between braces
            msg += OutputJsonLine("{",level);
            msg += OutputProperties(JO.Properties,level);
            msg += OutputJsonLine("}",level);

            return msg;

        } // OutputJson

        private static string OutputProperties(SortedList Properties,int level)
        {
            string msg = "";

            //For each JsonProperty, output it 
            for (int i = 0; i < Properties.Count; i++)
            {

                if (Properties.GetByIndex(i) == null)
                {
                    // Keys and string values are HTML-encoded because the output is inserted into
                    // a web page.
                    msg += OutputJsonLine(string.Format("\"{0}\":null", EncodeHtml(Properties.GetKey(i))), level + 1);

                }
                else if (Properties.GetByIndex(i).GetType() == typeof(string))
                {

                    //If the property is a string, then format it as such
                    msg += OutputJsonLine(string.Format("\"{0}\":\"{1}\"", EncodeHtml(Properties.GetKey(i)), EncodeHtml(Properties.GetByIndex(i))), level + 1);

                }
                else if (Properties.GetByIndex(i).GetType() == typeof(int) || Properties.GetByIndex(i).GetType() == typeof(long) || Properties.GetByIndex(i).GetType() == typeof(bool) || Properties.GetByIndex(i).GetType() == typeof(double))
                {

                    //else, just output the value without quotes
                    msg += OutputJsonLine(string.Format("\"{0}\":{1}", EncodeHtml(Properties.GetKey(i)), EncodeHtml(Properties.GetByIndex(i))), level + 1);

                }
                else if (Properties.GetByIndex(i).GetType() == typeof(JsonObject))
                {

                    msg += OutputJsonLine(string.Format("\"{0}\":", EncodeHtml(Properties.GetKey(i))), level + 1);
                    msg += OutputJson((JsonObject)Properties.GetByIndex(i), level + 1);


                }
                else
                {

                    // Every value not matched above is assumed to be a JsonArray; any other type
                    // fails this cast.
                    JsonArray obj = (JsonArray)Properties.GetByIndex(i);

                    msg += OutputJsonLine(string.Format("\"{0}\":", EncodeHtml(Properties.GetKey(i))), level + 1);
                    msg += OutputJsonLine("[", level + 1);

                    int elementNumber = 1;
                    int elementCount = obj.JsonObjects.Count + obj.Values.Count + obj.Properties.Count;
                    // Objects in an array are written before its plain values and its named
                    // properties, matching JsonArray.ToString.
                    foreach (JsonObject obj2 in obj.JsonObjects)
                    {
                        msg += OutputJson(obj2, level + 2);

                        if (elementNumber < elementCount)
                            msg += ",";

                        elementNumber += 1;

                    }

                    foreach (object value in obj.Values)
                    {
                        if (value == null)
                            msg += OutputJsonLine("null", level + 2);
                        else if (value.GetType() == typeof(string))
                            msg += OutputJsonLine(string.Format("\"{0}\"", EncodeHtml(value)), level + 2);
                        else
                            msg += OutputJsonLine(EncodeHtml(value), level + 2);

                        if (elementNumber < elementCount)
                            msg += ",";

                        elementNumber += 1;
                    }

                    msg += OutputProperties(obj.Properties, level + 2);

                    msg += OutputJsonLine("]", level + 1);


                } //else

                // Prepare for next iteration
                if (i < Properties.Count - 1)
                    msg += ",";


            }

            return msg;


        } // OutputProperties


        /**
         * Encode a key or string value as HTML text.
        **/
        private static string EncodeHtml(object value)
        {
            // Converting with the invariant culture keeps the text the same whatever the current
            // culture.
            return WebUtility.HtmlEncode(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /**
         * Add line breaks and tabs when outputting Json.
         * Pretty simple.
        **/
        private static string OutputJsonLine(string line, int level) {

            // Every line begins with a break, so the output starts with "<br />"; each level adds
            // two non-breaking spaces.
            string htmlNewLine = "<br />";

            for (int i = 0; i < level; i++)
                htmlNewLine += "&nbsp;&nbsp;";

            return htmlNewLine + line;

        }


    } // JsonHelper
} // namespace
