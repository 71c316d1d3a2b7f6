/*
 * Declares the attributes that map CMS data onto classes: a key on the class, names for plain and
 * collection fields, and markers for references, defaults, parse-function names, indexed
 * dictionaries, string-group references and string dictionaries. Each attribute only stores its
 * constructor arguments and exposes them read-only; none of them reads any data itself.
 * CMSDataCollection supplies an overridable PostParse hook, and CMSDataGroup extends it with an Id
 * mapped to the "id" field.
 */
using System;

namespace Rennelor.Tools
{
    /// <summary>
    /// Without AllowMultiple, a class can carry at most one CMSKey, and subclasses inherit it
    /// because Inherited defaults to true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CMSKey : System.Attribute
    {
        private string m_key;
        private bool m_optional;

        public CMSKey(string key, bool optional = false)
        {
            m_key = key;
            // Optional defaults to false, so a key is required unless the caller passes true.
            m_optional = optional;
        }

        public string Key
        {
            get { return m_key; }
        }

        public bool Optional
        {
            get { return m_optional; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CMSField : System.Attribute
    {
        private string m_name;

        public CMSField(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CMSCollectionField : System.Attribute
    {
        private string m_name;

        public CMSCollectionField(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CMSStringGroupReference : System.Attribute
    {
        private string _key;

        public CMSStringGroupReference(string key)
        {
            _key = key;
        }

        public string Key
        {
            get { return _key; }
        }
    }

    /// <summary>
    /// Add this tag to a CMSField to indicate that it's a reference and the raw data under the key will be fed to ParseReference
    /// to generate the item
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CMSReference : System.Attribute
    {
        private bool _optional;

        /// <summary>
        /// With no argument, the reference is treated as required.
        /// </summary>
        public CMSReference(bool optional = false)
        {
            _optional = optional;
        }

        public bool Optional
        {
            get { return _optional; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CMSDefault : System.Attribute
    {
        object _value;

        /// <summary>
        /// Attribute arguments must be compile-time constants, typeof expressions or arrays of
        /// these, so Value is limited to such values; leaving it out stores null.
        /// </summary>
        public CMSDefault(object value = null)
        {
            _value = value;
        }

        public object Value
        {
            get { return _value; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CMSParseFunction : System.Attribute
    {
        private string m_functionName;

        public CMSParseFunction(string functionName)
        {
            // Only the function's name is kept as a string; nothing here resolves or checks that
            // the name exists.
            m_functionName = functionName;
        }

        public string FunctionName
        {
            get { return m_functionName; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CMSIndexedDictionary : System.Attribute
    {
        private string m_fieldIndex;

        public CMSIndexedDictionary(string fieldIndex)
        {
            // Stores the name of the field to index by, exactly as given.
            m_fieldIndex = fieldIndex;
        }

        public string FieldIndex
        {
            get { return m_fieldIndex; }
        }
    }

    public class CMSDataCollection
    {
        public CMSDataCollection()
        {
        }

        /// <summary>
        /// The base version does nothing, so an override does not need to call it.
        /// </summary>
        public virtual void PostParse()
        {
        }
    }

    public class CMSDataGroup : CMSDataCollection
    {
        public CMSDataGroup()
        {
        }

        /// <summary>
        /// The "id" name links this property to the incoming field of the same name.
        /// </summary>
        [CMSField("id")]
        public string Id
        {
            // The protected setter means Id can only be set from inside the class, its subclasses
            // or through reflection.
            get; protected set;
        }
    }

    /// <summary>
    /// Unlike the other field attributes, AllowMultiple = false is written out here, although it is
    /// also the default.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property, AllowMultiple = false)]
    public class CMSStringDictionary : System.Attribute
    {
        private string m_group;

        public CMSStringDictionary(string group)
        {
            m_group = group;
        }

        public string Group
        {
            get { return m_group; }
        }
    }
}
