/*
 * Tests StringPairs, a list of string pairs that keeps duplicate keys, and TextSet, a string
 * dictionary that can trim, be read as a dynamic object and be locked. The lookup tests show that
 * GetValue ignores case by default while HasKey does not.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using Brirerel;
using Microsoft.CSharp.RuntimeBinder;
using Xunit;

namespace Brirerel.Tests
{
    public class TextTests
    {
        /// <summary>
        /// Arguments alternate key and value, so an odd count runs past the array end at kv[i + 1].
        /// </summary>
        private static StringPairs Pairs(params string[] kv)
        {
            var pairs = new StringPairs();
            for (int i = 0; i < kv.Length; i += 2) pairs.Add(kv[i], kv[i + 1]);
            return pairs;
        }

        [Fact]
        public void StringPairsAddLookUpSortAndConvert()
        {
            var pairs = Pairs("b", "2", "a", "1", "a", "3");
            // An empty key is refused: Add returns something non-null and the count stays 3.
            Assert.NotNull(pairs.Add("", "x"));
            Assert.Equal(3, pairs.Count);
            Assert.Equal("1", pairs["a"]);
            // GetValues ignores case by default and keeps duplicates in insertion order.
            Assert.Equal(new[] { "1", "3" }, pairs.GetValues("A"));
            Assert.True(pairs.HasKey("b"));
            pairs.SortDesc();
            Assert.Equal(new[] { "b", "a", "a" }, pairs.GetAllKeys());
            pairs.Sort();
            Assert.Equal(new[] { "a", "a", "b" }, pairs.GetAllKeys());
            // ToJson writes Key and Value. The true flag camel-cases both names and turns a null
            // value into an empty string.
            Assert.Equal("[{\"Key\":\"a\",\"Value\":\"1\"},{\"Key\":\"a\",\"Value\":\"3\"},{\"Key\":\"b\",\"Value\":\"2\"}]", pairs.ToJson().ToString());
            Assert.Equal("[{\"key\":\"x\",\"value\":\"\"}]", Pairs("x", null).ToJson(true).ToString());

            var collection = new NameValueCollection { { "k", "v" }, { null, "dropped" } };
            var from = StringPairs.From(collection);
            // The pair with a null key is dropped.
            Assert.Equal(new[] { "k" }, from.GetAllKeys());
            Assert.Equal("v", from["k"]);
        }

        [Fact]
        public void StringPairsLookUpRules()
        {
            // An exact key wins over an earlier case-insensitive one; empty values are skipped.
            Assert.Equal("exact", Pairs("key", "other", "Key", "exact").GetValue("Key"));
            // The exact "Key" has an empty value, so the case-insensitive "key" answers.
            Assert.Equal("low", Pairs("Key", "", "key", "low").GetValue("Key"));
            Assert.Null(Pairs("key", "low").GetValue("Key", false));
            Assert.Null(Pairs("k", "").GetValue("k"));
            Assert.Null(Pairs("k", "v").GetValue(""));
            // The second and third arguments read as ignore case and skip empty values.
            Assert.Equal(new[] { "v" }, Pairs("k", "", "K", "v").GetValues("k", true, false));
            Assert.Equal(new[] { "" }, Pairs("k", "", "K", "v").GetValues("k", false));
            Assert.False(Pairs("Key", "v").HasKey("key"));
            Assert.True(Pairs("Key", "v").HasKey("KEY", true));
        }

        [Fact]
        public void TextSetTrimsLocksAndWorksDynamically()
        {
            // Trimming makes " a " and "a" the same key, and the first value, "1", is kept.
            var set = new TextSet(new Dictionary<string, string> { { " a ", " 1 " }, { "a", "2" } }, true);
            Assert.Equal("1", set["a"]);
            set[" b "] = " 2 ";
            Assert.Equal("2", set["b"]);
            // A missing key reads as an empty string, unlike the dynamic member lookup below,
            // which throws.
            Assert.Equal("", set["missing"]);
            Assert.Equal(" 1 ", new TextSet(new Dictionary<string, string> { { "a", " 1 " } }, false)["a"]);
            Assert.Equal("1", new TextSet(set, false)["a"]);
            Assert.Equal("", new TextSet(new Dictionary<string, string> { { "n", null } }, true)["n"]);

            dynamic d = set;
            d.c = "three";
            Assert.Equal("three", (string)d.c);
            Assert.Throws<RuntimeBinderException>(() => (string)d.nothing);

            // Locked is not public, so the test sets it through reflection.
            typeof(TextSet).GetProperty("Locked", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(set, true);
            // Once locked, the indexer ignores writes silently, while a dynamic member write
            // throws.
            set["a"] = "changed";
            Assert.Equal("1", set["a"]);
            Assert.Throws<RuntimeBinderException>(() => d.a = "changed");
        }
    }
}
