/*
 * Describes how an entity property maps to a database column and derives that mapping by
 * reflection. Parse takes a property's own ColumnAttribute, or a default one when the table's
 * AllProperties is set, and rejects properties marked IndependentAttribute or lacking public
 * instance accessors. It then fills a blank field name from the property name and overrides the
 * column type from the property's CLR type. Sort orders the parsed columns so Key comes first and
 * Flag second.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Brirerel.Source
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ColumnAttribute : Attribute
    {
        /// <summary>
        /// Set only by Parse; Sort reads Property.Name from it, so Sort expects columns that came
        /// through Parse.
        /// </summary>
        private PropertyInfo _property;

        internal string PropertyName;

        private string _field;

        private int _length;

        private ColumnType _type;

        private bool _valid = true;

        private bool _independent = false;

        /// <summary>
        /// Normalises length by type. VarChar with length 0 becomes 191, NVarChar191 with 50
        /// becomes 191, and Integer keeps whatever length it is given.
        /// </summary>
        private void Init(string field, ColumnType type, int length)
        {
            _field = field;
            _type = type;
            switch (type)
            {
                case ColumnType.VarChar:
                case ColumnType.NVarChar:
                    _length = length < 1 ? 191 : length;
                    break;
                case ColumnType.VarChar191:
                case ColumnType.NVarChar191:
                    _length = 191;
                    break;
                default:
                    _length = length;
                    break;
            }
        }

        /// <summary>
        /// With no arguments this gives NVarChar191 of length 191 and a null field, which Parse
        /// later fills with the property name.
        /// </summary>
        public ColumnAttribute(ColumnType type = ColumnType.NVarChar191, int length = 191)
        {
            Init(null, type, length);
        }

        public ColumnAttribute(string field, ColumnType type = ColumnType.NVarChar191, int length = 191)
        {
            Init(field, type, length);
        }

        public string Field { get { return _field; } }

        public int Length { get { return _length; } }

        public ColumnType Type { get { return _type; } }

        public bool Valid { get { return _valid; } }

        public bool Independent { get { return _independent; } }

        public PropertyInfo Property { get { return _property; } }

        /// <summary>
        /// Returns null when any argument is null, the property carries IndependentAttribute, it
        /// has no attribute while AllProperties is off, or its getter or setter is missing, static
        /// or non-public.
        /// </summary>
        public static ColumnAttribute Parse(Type type, PropertyInfo property, TableAttribute ta)
        {
            if (type == null || property == null || ta == null) return null;
            if (property.Contains<IndependentAttribute>()) return null;
            var attributes = property.GetCustomAttributes(typeof(ColumnAttribute), false);
            ColumnAttribute column;
            if (attributes.Length < 1)
            {
                if (ta.AllProperties) column = new ColumnAttribute();
                else return null;
            }
            else column = (ColumnAttribute)attributes[0];
            // The false argument returns only public accessors, so a property with a private
            // setter is rejected.
            var getm = property.GetGetMethod(false);
            var setm = property.GetSetMethod(false);
            if (getm == null || getm.IsStatic) return null;
            if (setm == null || setm.IsStatic) return null;
            if (TextUtility.IsBlank(column.Field))
            {
                // Field 未定义，使用属性名称填充字段名称。
                column._field = property.Name;
            }
            // 根据属性类型设定数据库字段类型。
            var pt = property.PropertyType;
            // The declared Type is ignored for every type listed here. For example, an int
            // property marked NVarChar becomes Integer, with its length left as Init set it.
            if (pt.Equals(typeof(byte[]))) { column._type = ColumnType.Bytes; }
            else if (pt.Equals(typeof(byte))) { column._type = ColumnType.Integer; }
            else if (pt.Equals(typeof(sbyte))) { column._type = ColumnType.Integer; }
            else if (pt.Equals(typeof(short))) { column._type = ColumnType.Integer; }
            else if (pt.Equals(typeof(ushort))) { column._type = ColumnType.Integer; }
            else if (pt.Equals(typeof(int))) { column._type = ColumnType.Integer; }
            else if (pt.Equals(typeof(uint))) { column._type = ColumnType.Integer; }
            else if (pt.Equals(typeof(long))) { column._type = ColumnType.Integer; }
            else if (pt.Equals(typeof(float))) { column._type = ColumnType.Float; }
            else if (pt.Equals(typeof(double))) { column._type = ColumnType.Float; }
            else if (pt.Equals(typeof(decimal))) { column._type = ColumnType.Float; }
            else if (pt.Equals(typeof(DateTime))) { column._type = ColumnType.DateTime; }
            else if (pt.Equals(typeof(string)))
            {
                // For strings, any of the four text types becomes NVarChar with length 191, so a
                // declared length such as 50 is discarded. Other declared types, such as Bytes,
                // are kept.
                switch (column.Type)
                {
                    case ColumnType.VarChar:
                    case ColumnType.VarChar191:
                    case ColumnType.NVarChar:
                    case ColumnType.NVarChar191:
                        column._type = ColumnType.NVarChar;
                        column._length = 191;
                        break;
                }
            }
            else
            {
                // Any other type, including bool, Guid and nullable types such as int?, is stored
                // as NVarChar191.
                column._type = ColumnType.NVarChar191;
                column._length = 191;
            }
            column._property = property;
            column.PropertyName = property.Name;
            // Only these two exact, case-sensitive property names are flagged independent.
            if (column.PropertyName == "Key" || column.PropertyName == "Flag") column._independent = true;
            return column;
        }

        /// <summary>
        /// Drops null entries. If several columns are named Key, or several Flag, only the last of
        /// each is kept. When sort is true, only the other columns are ordered by field name; Key
        /// and Flag stay in front.
        /// </summary>
        public static ColumnAttribute[] Sort(ColumnAttribute[] columns, bool sort = false)
        {
            int length = columns.Length;
            ColumnAttribute key = null;
            ColumnAttribute flag = null;
            var others = new List<ColumnAttribute>(length);
            for (int i = 0; i < length; i++)
            {
                var item = columns[i];
                if (item == null) continue;
                var name = item.Property.Name;
                if (name == "Key") { key = item; continue; }
                if (name == "Flag") { flag = item; continue; }
                others.Add(item);
            }
            if (sort && others.Count > 0) others.Sort(delegate (ColumnAttribute a, ColumnAttribute b) { return a._field.CompareTo(b._field); });
            // With neither Key nor Flag present, the filtered and optionally sorted list is
            // returned directly.
            if (key == null && flag == null) return others.ToArray();
            length = 0;
            if (key != null) length++;
            if (flag != null) length++;
            length += others.Count;
            var result = new List<ColumnAttribute>(length);
            if (key != null) result.Add(key);
            if (flag != null) result.Add(flag);
            result.AddRange(others);
            return result.ToArray();
        }
    }
}
