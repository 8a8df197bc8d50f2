/*
 * Describes one column of a stored table for XML serialization, with the name, order position,
 * type name and value-type flag each written as an attribute.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage
{
    [Serializable]
    public sealed class Field
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("order")]
        public int OrderIndex { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("is_value_type")]
        public bool IsValueType { get; set; }
    }
}
