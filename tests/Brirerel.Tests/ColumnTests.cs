/*
 * Checks how ColumnAttribute.Parse turns a property of the nested Row class into a column
 * description, and how ColumnAttribute.Sort orders those columns. Every case goes through the
 * Parse helper. The helper pairs the property lookup with a TableAttribute whose AllProperties
 * flag decides whether properties without a Column attribute are taken at all.
 */
using System;
using System.Linq;
using Brirerel.Source;
using Xunit;

namespace Brirerel.Tests
{
    public class ColumnTests
    {
        /// <summary>
        /// Each property covers one Parse rule: attribute arguments, property types, the
        /// Independent marker, a getter-only property, or the names Key and Flag.
        /// </summary>
        private class Row
        {
            public string Key { get; set; }
            public string Flag { get; set; }
            [Column(ColumnType.VarChar, 20)] public string Name { get; set; }
            [Column("zz_big", ColumnType.VarChar)] public long Big { get; set; }
            public int Count { get; set; }
            public byte[] Data { get; set; }
            public double Rate { get; set; }
            public DateTime At { get; set; }
            public bool Ok { get; set; }
            [Independent] public string Skip { get; set; }
            [Column] public string ReadOnly { get { return ""; } }
        }

        /// <summary>
        /// A misspelt name gives a null PropertyInfo from GetProperty. With all = false, only
        /// properties that carry a Column attribute are kept, as Count and Name show below.
        /// </summary>
        private static ColumnAttribute Parse(string name, bool all = true)
        {
            return ColumnAttribute.Parse(typeof(Row), typeof(Row).GetProperty(name), new TableAttribute { AllProperties = all });
        }

        /// <summary>
        /// Type and length come from the property's CLR type, not from the attribute. Name is
        /// declared VarChar 20 yet reads NVarChar 191. Big is declared VarChar yet its long gives
        /// Integer. A bool gives NVarChar191.
        /// </summary>
        [Theory]
        [InlineData("Name", ColumnType.NVarChar, 191)]
        [InlineData("Big", ColumnType.Integer, 191)]
        [InlineData("Count", ColumnType.Integer, 191)]
        [InlineData("Data", ColumnType.Bytes, 191)]
        [InlineData("Rate", ColumnType.Float, 191)]
        [InlineData("At", ColumnType.DateTime, 191)]
        [InlineData("Ok", ColumnType.NVarChar191, 191)]
        public void ParseTakesTheTypeFromTheProperty(string name, ColumnType type, int length)
        {
            var column = Parse(name);
            Assert.Equal(type, column.Type);
            Assert.Equal(length, column.Length);
            Assert.Equal(name, column.Property.Name);
        }

        [Fact]
        public void ParseRules()
        {
            // Field takes the name given in the attribute, else the property name.
            Assert.Equal("zz_big", Parse("Big").Field);
            Assert.Equal("Count", Parse("Count").Field);
            Assert.Null(Parse("Skip"));
            Assert.Null(Parse("ReadOnly"));
            Assert.Null(Parse("Count", false));
            Assert.NotNull(Parse("Name", false));
            // Key and Flag carry no attribute yet come back Independent, while Name does not.
            Assert.True(Parse("Key").Independent);
            Assert.True(Parse("Flag").Independent);
            Assert.False(Parse("Name").Independent);
            Assert.Null(ColumnAttribute.Parse(typeof(Row), typeof(Row).GetProperty("Name"), null));
        }

        [Fact]
        public void SortPutsKeyThenFlagThenTheRestByField()
        {
            var columns = new[] { Parse("Name"), Parse("Flag"), null, Parse("Big"), Parse("Key"), Parse("Count") };
            // With true, Key and Flag lead and the rest follow alphabetically by Field. Without
            // it, the rest keep their input order. The null entry is dropped either way.
            Assert.Equal(new[] { "Key", "Flag", "Count", "Name", "zz_big" }, ColumnAttribute.Sort(columns, true).Select(c => c.Field));
            Assert.Equal(new[] { "Key", "Flag", "Name", "zz_big", "Count" }, ColumnAttribute.Sort(columns).Select(c => c.Field));
            Assert.Equal(new[] { "Count", "Name" }, ColumnAttribute.Sort(new[] { Parse("Name"), Parse("Count") }, true).Select(c => c.Field));
        }
    }
}
