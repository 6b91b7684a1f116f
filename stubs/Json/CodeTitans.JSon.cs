// Stand-in for the CodeTitans.JSon library: only what src/ calls. [JSonSerializable] classes are
// written and read through their [JSonMember] fields and properties (by member name); a member
// missing from the text is an error unless it says SuppressThrowWhenMissing = true.
using System;
using JsonStandIn;
using CodeTitans.JSon.Serialization;

namespace CodeTitans.JSon
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public sealed class JSonSerializableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JSonMemberAttribute : Attribute
    {
        public bool SuppressThrowWhenMissing { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JSonIgnoreAttribute : Attribute
    {
    }

    // Named by src/ only in `using JSonExt = CodeTitans.JSon.JSon;`.
    public static class JSon
    {
    }

    public interface IJSonObject
    {
        // The value read into a new T (an attributed class, array, list, primitive...).
        T ToObjectValue<T>();
    }

    public sealed class JSonWriter
    {
        private readonly System.Text.StringBuilder _text = new System.Text.StringBuilder();

        public void Write(object value)
        {
            JsonText.Write(_text, value);
        }

        public override string ToString()
        {
            return _text.ToString();
        }
    }

    public sealed class JSonReader
    {
        public IJSonObject ReadAsJSonObject(string text)
        {
            return new ReadObject(JsonText.Parse(text));
        }

        private sealed class ReadObject : IJSonObject
        {
            private readonly object _value;

            public ReadObject(object value)
            {
                _value = value;
            }

            public T ToObjectValue<T>()
            {
                return (T)JSonBinder.ToType(_value, typeof(T));
            }
        }
    }
}

namespace CodeTitans.JSon.Linq
{
    // Named by src/ only in a `using` line.
    internal static class NamespaceMarker
    {
    }
}

namespace CodeTitans.JSon.Aot
{
    // Named by src/ only in a `using` line.
    internal static class NamespaceMarker
    {
    }
}
