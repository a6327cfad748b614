/*
 * Holds one named, typed text part of an item. The value is always kept trimmed and never null, so
 * emptiness and equality are judged on the trimmed text.
 */
using System;
using System.Diagnostics;

namespace DORDANOR.data.course.items
{
    [DebuggerDisplay("Id={id}, Name={name}, Type={type}")]
    public class ItemPart : IEquatable<ItemPart>
    {
        private int id;
        private PART_NAME name;
        private PART_TYPE type;        
        private string value;

        public int Id { get { return id; } }

        public PART_NAME Name { get { return name; } }

        public PART_TYPE Type { get { return type; } }

        public string Value
        {
            get { return value; }
            set
            {
                // A null value is stored as an empty string and other values are trimmed, so "  a
                // " and "a" are stored alike.
                this.value = value != null ? value.Trim() : string.Empty;
            }
        }

        public ItemPart(int id, PART_NAME name, PART_TYPE type, string value)
        {
            this.id = id;
            this.name = name;
            this.type = type;
            this.Value = value;
        }

        public ItemPart(PART_NAME name, PART_TYPE type, string value)
            :this(0, name, type, value)
        {
        }

        public bool IsEmpty()
        {
            return value == string.Empty;
        }

        public bool Equals(ItemPart e)
        {
            // Id is not compared, so a part made with the three-argument constructor (id 0) equals
            // a stored part with the same name, type and value.
            return name == e.Name && type == e.Type && value == e.Value;
        }
    }
}
