// Stand-in for the SimpleJson library: only what src/ calls (JsonObject, JsonArray) and the
// SerializeObject/DeserializeObject pair. Numbers read as SimpleJson reads them: integers as long,
// all others as double.
using System.Collections;
using System.Collections.Generic;
using JsonStandIn;

namespace SimpleJson
{
    public class JsonObject : IDictionary<string, object>
    {
        private readonly Dictionary<string, object> _members = new Dictionary<string, object>();

        public object this[string key]
        {
            get { return _members[key]; }
            set { _members[key] = value; }
        }

        public ICollection<string> Keys { get { return _members.Keys; } }

        public ICollection<object> Values { get { return _members.Values; } }

        public int Count { get { return _members.Count; } }

        public bool IsReadOnly { get { return false; } }

        public void Add(string key, object value)
        {
            _members.Add(key, value);
        }

        public void Add(KeyValuePair<string, object> item)
        {
            _members.Add(item.Key, item.Value);
        }

        public bool ContainsKey(string key)
        {
            return _members.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return _members.Remove(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            return _members.TryGetValue(key, out value);
        }

        public void Clear()
        {
            _members.Clear();
        }

        public bool Contains(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)_members).Contains(item);
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object>>)_members).CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)_members).Remove(item);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _members.GetEnumerator();
        }

        // JSON text of the object.
        public override string ToString()
        {
            return JsonText.Write(this);
        }
    }

    public class JsonArray : List<object>
    {
        // JSON text of the array.
        public override string ToString()
        {
            return JsonText.Write(this);
        }
    }

    public static class SimpleJson
    {
        // JSON text of a JsonObject, JsonArray, collection, primitive or attributed object.
        public static string SerializeObject(object json)
        {
            return JsonText.Write(json);
        }

        // Parses JSON text into JsonObject / JsonArray / string / long / double / bool / null.
        public static object DeserializeObject(string json)
        {
            return JsonText.Parse(json);
        }
    }
}
