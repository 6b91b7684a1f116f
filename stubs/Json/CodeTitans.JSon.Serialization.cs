// Stand-in for the CodeTitans.JSon library (namespace CodeTitans.JSon.Serialization): the reflection
// that maps [JSonMember] fields and properties to JSON and binds parsed JSON into CLR types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using JsonStandIn;

namespace CodeTitans.JSon.Serialization
{
    internal static class JSonMemberMap
    {
        internal sealed class Member
        {
            public string Name;
            public Type Type;
            public bool SuppressThrowWhenMissing;
            public FieldInfo Field;
            public PropertyInfo Property;

            public bool CanRead { get { return Field != null || Property.GetGetMethod(true) != null; } }
            public bool CanWrite { get { return Field != null ? !Field.IsInitOnly : Property.GetSetMethod(true) != null; } }

            public object GetValue(object target)
            {
                return Field != null ? Field.GetValue(target) : Property.GetValue(target, null);
            }

            public void SetValue(object target, object value)
            {
                if (Field != null) Field.SetValue(target, value);
                else Property.SetValue(target, value, null);
            }
        }

        private static readonly Dictionary<Type, List<Member>> s_cache = new Dictionary<Type, List<Member>>();

        // The [JSonMember] fields and properties of a type and its base types (base first).
        public static List<Member> Of(Type type)
        {
            lock (s_cache)
            {
                List<Member> members;
                if (s_cache.TryGetValue(type, out members)) return members;
                members = new List<Member>();
                Stack<Type> chain = new Stack<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Push(t);
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (Type t in chain)
                {
                    foreach (MemberInfo mi in t.GetMembers(flags))
                    {
                        if (!(mi is FieldInfo) && !(mi is PropertyInfo)) continue;
                        JSonMemberAttribute attr = (JSonMemberAttribute)Attribute.GetCustomAttribute(mi, typeof(JSonMemberAttribute));
                        if (attr == null) continue;
                        if (mi is PropertyInfo && ((PropertyInfo)mi).GetIndexParameters().Length > 0) continue;
                        Member m = new Member();
                        m.Name = mi.Name;
                        m.SuppressThrowWhenMissing = attr.SuppressThrowWhenMissing;
                        m.Field = mi as FieldInfo;
                        m.Property = mi as PropertyInfo;
                        m.Type = m.Field != null ? m.Field.FieldType : m.Property.PropertyType;
                        members.RemoveAll(x => x.Name == m.Name);
                        members.Add(m);
                    }
                }
                s_cache[type] = members;
                return members;
            }
        }
    }

    internal static class JSonBinder
    {
        // Converts a parsed value (JsonObject, JsonArray, string, long, double, bool, null) to the type.
        public static object ToType(object value, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (value == null)
            {
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }
            if (underlying != null) type = underlying;

            if (type == typeof(string))
            {
                string s = value as string;
                return s ?? JsonText.Write(value);
            }
            if (type.IsEnum)
            {
                string s = value as string;
                if (s != null) return Enum.Parse(type, s, true);
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsArray)
            {
                IList list = AsList(value, type);
                Type elem = type.GetElementType();
                Array array = Array.CreateInstance(elem, list.Count);
                for (int i = 0; i < list.Count; i++) array.SetValue(ToType(list[i], elem), i);
                return array;
            }
            if (type.IsGenericType)
            {
                Type def = type.GetGenericTypeDefinition();
                Type[] args = type.GetGenericArguments();
                if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>) || def == typeof(ICollection<>))
                {
                    IList list = AsList(value, type);
                    IList result = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(args));
                    foreach (object item in list) result.Add(ToType(item, args[0]));
                    return result;
                }
                if (def == typeof(Dictionary<,>) || def == typeof(IDictionary<,>))
                {
                    IDictionary<string, object> obj = AsObject(value, type);
                    IDictionary result = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
                    foreach (KeyValuePair<string, object> kv in obj)
                    {
                        result.Add(ToType(kv.Key, args[0]), ToType(kv.Value, args[1]));
                    }
                    return result;
                }
            }

            IDictionary<string, object> source = AsObject(value, type);
            object target = Activator.CreateInstance(type, true);
            foreach (JSonMemberMap.Member m in JSonMemberMap.Of(type))
            {
                object memberValue;
                if (!source.TryGetValue(m.Name, out memberValue))
                {
                    if (m.SuppressThrowWhenMissing) continue;
                    throw new FormatException("JSon member '" + m.Name + "' of " + type.FullName + " is missing");
                }
                if (m.CanWrite) m.SetValue(target, ToType(memberValue, m.Type));
            }
            return target;
        }

        private static IList AsList(object value, Type type)
        {
            IList list = value as IList;
            if (list == null) throw new FormatException("JSon array expected for " + type.FullName + ", got " + JsonText.Write(value));
            return list;
        }

        private static IDictionary<string, object> AsObject(object value, Type type)
        {
            IDictionary<string, object> obj = value as IDictionary<string, object>;
            if (obj == null) throw new FormatException("JSon object expected for " + type.FullName + ", got " + JsonText.Write(value));
            return obj;
        }
    }
}
