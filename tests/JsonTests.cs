/*
 * Tests the JSON reader and writer. JsonObject and JsonArray parse text into values read by key,
 * ToString writes compact text that parses back to itself, and JsonHelper.JsonToHtml renders
 * indented, HTML-encoded markup. The accepted format goes beyond standard JSON: arrays may hold
 * key-value pairs next to plain values and objects, and each kind is read back through its own
 * member. Decimals are checked under a culture with a comma separator, and malformed text must
 * raise ArgumentException.
 */
using System;
using System.Globalization;
using JSON;
using Xunit;

namespace tests
{
    public class JsonTests
    {
        [Fact]
        public void ParsesObjectAndReadsValues()
        {
            // Covers each value kind: an escaped string, a number that fits an int, one that needs
            // a long, a decimal, both booleans, null, escaped backslashes, and an array nested in
            // an object.
            JsonObject jo = new JsonObject("{\"s\":\"a\\nb\\u0041\",\"i\":42,\"l\":3000000000,\"d\":1.5,\"t\":true,\"f\":false,\"z\":null,"
                + "\"e\":\"c:\\\\new\\\\\",\"o\":{\"p\":[{\"q\":1},\"r\":2]}}");

            Assert.Equal("a bA", jo["s"]);
            // Whole numbers come back as int when they fit and as long beyond that, as 3000000000
            // shows.
            Assert.Equal(42, jo["i"]);
            Assert.Equal(3000000000L, jo["l"]);
            Assert.Equal(1.5, jo["d"]);
            Assert.Equal(true, jo["t"]);
            Assert.Equal(false, jo["f"]);
            Assert.Null(jo["z"]);
            // A missing key gives null, the same as an explicit null.
            Assert.Null(jo["missing"]);
            Assert.Equal(1.5, jo[0]);
            Assert.Equal("c:\\new\\", jo["e"]);

            // Objects inside the array are listed in JsonObjects, while the key-value pair beside
            // them is read through the array's indexer.
            JsonArray p = (JsonArray)((JsonObject)jo["o"])["p"];
            Assert.Equal(1, p.JsonObjects[0]["q"]);
            Assert.Equal(2, p["r"]);
        }

        [Fact]
        public void ParsesArrayOfObjectsValuesAndProperties()
        {
            // Commas, an escaped backslash and a closing bracket inside quoted strings must not
            // split elements or end the array early.
            JsonArray ja = new JsonArray("[{\"a\":{\"b\":1}}, {\"c\":\"x,y\\\\\"},{\"d\":\"]\"}, 1, \"p,q\", \"k\":\"v\",\"n\":[]]");

            // Elements are sorted by kind: three objects, two plain values in input order, and
            // named pairs read by key. An empty array yields no objects.
            Assert.Equal(3, ja.JsonObjects.Count);
            Assert.Equal(1, ((JsonObject)ja.JsonObjects[0]["a"])["b"]);
            Assert.Equal("x,y\\", ja.JsonObjects[1]["c"]);
            Assert.Equal(new object[] { 1, "p,q" }, ja.Values);
            Assert.Equal("v", ja["k"]);
            Assert.Empty(((JsonArray)ja["n"]).JsonObjects);
        }

        [Fact]
        public void WritesBackWhatItReads()
        {
            string obj = "{\"a\":[{\"b\":true}],\"c\":null,\"d\":\"e\"}";
            // Compact input comes back character for character.
            Assert.Equal(obj, new JsonObject(obj).ToString());

            // An array that mixes an object with pairs writes them in input order and reparses to
            // the same text.
            string arr = new JsonArray("[{\"a\":1},\"b\":2,\"c\":3]").ToString();
            Assert.Equal("[{\"a\":1},\"b\":2,\"c\":3]", arr);
            Assert.Equal(arr, new JsonArray(arr).ToString());

            // Whitespace between tokens is dropped on output, an empty object and array stay as {}
            // and [], and backslashes and quotes are escaped again.
            Assert.Equal("{\"a\":[1,\"c:\\\\ \\\"q\\\"\"],\"e\":{},\"n\":[],\"p\":\"c:\\\\\"}",
                new JsonObject("{\n  \"a\": [1, \"c:\\\\ \\\"q\\\"\"],\n  \"e\": { },\n  \"n\": [ ],\n  \"p\": \"c:\\\\\"\n}").ToString());
        }

        [Fact]
        public void ReadsAndWritesDecimalsWhateverTheCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as decimal separator, so a culture-dependent reader
            // or writer would misread 1.5 or write 1,5. The finally block restores the culture for
            // other tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                JsonObject jo = new JsonObject("{\"a\":[2.5,\"k\":0.5],\"d\":1.5}");
                Assert.Equal(1.5, jo["d"]);
                Assert.Equal("{\"a\":[2.5,\"k\":0.5],\"d\":1.5}", jo.ToString());
                // The HTML rendering must also keep the dot, and it ends the last line with a line
                // break before the closing brace.
                Assert.EndsWith("\"d\":1.5<br />}", JsonHelper.JsonToHtml(jo));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RendersHtmlWithEncodedKeysAndStrings()
        {
            // Each level indents by two &nbsp;, every line starts with <br />, and a nested object
            // or array opens on its own line below its key. The characters <, > and & in keys and
            // strings are HTML-encoded.
            string html = JsonHelper.JsonToHtml(new JsonObject("{\"<k>\":\"a&b\",\"n\":{\"m\":3000000000},\"v\":[{},\"w\"]}"));

            Assert.Equal("<br />{<br />&nbsp;&nbsp;\"&lt;k&gt;\":\"a&amp;b\",<br />&nbsp;&nbsp;\"n\":"
                + "<br />&nbsp;&nbsp;{<br />&nbsp;&nbsp;&nbsp;&nbsp;\"m\":3000000000<br />&nbsp;&nbsp;},<br />&nbsp;&nbsp;\"v\":<br />&nbsp;&nbsp;["
                + "<br />&nbsp;&nbsp;&nbsp;&nbsp;{<br />&nbsp;&nbsp;&nbsp;&nbsp;},<br />&nbsp;&nbsp;&nbsp;&nbsp;\"w\"<br />&nbsp;&nbsp;]<br />}", html);
        }

        [Fact]
        public void RejectsInvalidText()
        {
            // Text without braces, an object handed to JsonArray, and a misspelled literal all
            // raise ArgumentException.
            Assert.Throws<ArgumentException>(() => new JsonObject("\"a\":1"));
            Assert.Throws<ArgumentException>(() => new JsonArray("{\"a\":1}"));
            Assert.Throws<ArgumentException>(() => new JsonObject("{\"a\":tru}"));
        }
    }
}
