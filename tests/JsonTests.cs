using System;
using JSON;
using Xunit;

namespace tests
{
    public class JsonTests
    {
        [Fact]
        public void ParsesObjectAndReadsValues()
        {
            JsonObject jo = new JsonObject("{\"s\":\"a\\nb\\u0041\",\"i\":42,\"l\":3000000000,\"d\":1.5,\"t\":true,\"f\":false,\"z\":null,"
                + "\"o\":{\"p\":[{\"q\":1},\"r\":2]}}");

            Assert.Equal("a bA", jo["s"]);
            Assert.Equal(42, jo["i"]);
            Assert.Equal(3000000000L, jo["l"]);
            Assert.Equal(1.5, jo["d"]);
            Assert.Equal(true, jo["t"]);
            Assert.Equal(false, jo["f"]);
            Assert.Null(jo["z"]);
            Assert.Null(jo["missing"]);
            Assert.Equal(1.5, jo[0]);

            JsonArray p = (JsonArray)((JsonObject)jo["o"])["p"];
            Assert.Equal(1, p.JsonObjects[0]["q"]);
            Assert.Equal(2, p["r"]);
        }

        [Fact]
        public void ParsesArrayOfObjectsAndProperties()
        {
            JsonArray ja = new JsonArray("[{\"a\":{\"b\":1}},{\"c\":\"x,y\"},\"k\":\"v\",\"n\":[]]");

            Assert.Equal(2, ja.JsonObjects.Count);
            Assert.Equal(1, ((JsonObject)ja.JsonObjects[0]["a"])["b"]);
            Assert.Equal("x,y", ja.JsonObjects[1]["c"]);
            Assert.Equal("v", ja["k"]);
            Assert.Empty(((JsonArray)ja["n"]).JsonObjects);
        }

        [Fact]
        public void WritesBackWhatItReads()
        {
            string obj = "{\"a\":[{\"b\":true}],\"c\":null,\"d\":\"e\"}";
            Assert.Equal(obj, new JsonObject(obj).ToString());

            string arr = new JsonArray("[{\"a\":1},\"b\":2,\"c\":3]").ToString();
            Assert.Equal("[{\"a\":1},\"b\":2,\"c\":3]", arr);
            Assert.Equal(arr, new JsonArray(arr).ToString());
        }

        [Fact]
        public void RendersHtmlWithEncodedKeysAndStrings()
        {
            string html = JsonHelper.JsonToHtml(new JsonObject("{\"<k>\":\"a&b\",\"n\":{\"m\":1}}"));

            Assert.Equal("<br />{<br />&nbsp;&nbsp;\"&lt;k&gt;\":\"a&amp;b\",<br />&nbsp;&nbsp;\"n\":"
                + "<br />&nbsp;&nbsp;{<br />&nbsp;&nbsp;&nbsp;&nbsp;\"m\":1<br />&nbsp;&nbsp;}<br />}", html);
        }

        [Fact]
        public void RejectsInvalidText()
        {
            Assert.Throws<ArgumentException>(() => new JsonObject("\"a\":1"));
            Assert.Throws<ArgumentException>(() => new JsonArray("{\"a\":1}"));
            Assert.Throws<ArgumentException>(() => new JsonObject("{\"a\":tru}"));
        }
    }
}
