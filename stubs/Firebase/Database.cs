// Stand-in for Firebase.Database (Firebase Unity SDK): a JSON tree kept in <cloudFolder>/database.json, written for this game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        static readonly FirebaseDatabase instance = new FirebaseDatabase();
        public static FirebaseDatabase DefaultInstance { get { return instance; } }

        public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }

        static string file { get { return Path.Combine(FirebaseApp.folder(), "database.json"); } }

        // The tree is read again for every request and written after every change, so players
        // sharing the cloud folder see each other's writes.
        internal static Dictionary<string, object> load()
        {
            if (!File.Exists(file)) return new Dictionary<string, object>();
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                return fromJson(doc.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
            }
        }

        internal static void save(Dictionary<string, object> root)
        {
            FirebaseApp.writeAll(file, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(root)));
        }

        static object fromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = fromJson(p.Value);
                    return d;
                // A JSON array is kept as a map keyed "0", "1" and so on, and it is always read
                // back as a Dictionary here. Firebase can instead give such sequential integer
                // keys back as a List<object>.
                case JsonValueKind.Array:
                    Dictionary<string, object> a = new Dictionary<string, object>();
                    int i = 0;
                    foreach (JsonElement item in e.EnumerateArray()) a[(i++).ToString()] = fromJson(item);
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        // Firebase keeps strings, bools, longs, doubles and maps; null and empty maps are no value.
        internal static object normalize(object value)
        {
            if (value == null || value is string || value is bool) return value;
            if (value is double || value is float || value is decimal) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (value is IConvertible && value.GetType().IsPrimitive) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            // Only dictionaries are accepted as nested values, so a list reaches the throw below.
            // Firebase takes a list and stores it as a map keyed by index.
            if (value is IDictionary map)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in map)
                {
                    object v = normalize(entry.Value);
                    if (v != null) d[entry.Key.ToString()] = v;
                }
                return d.Count == 0 ? null : d;
            }
            throw new DatabaseException("Invalid Firebase Database value type: " + value.GetType().Name);
        }

        internal static object find(object node, IEnumerable<string> path)
        {
            foreach (string key in path)
            {
                Dictionary<string, object> d = node as Dictionary<string, object>;
                if (d == null || !d.TryGetValue(key, out node)) return null;
            }
            return node;
        }

        // Sets the value at a path (null removes it) and drops the maps left empty.
        internal static object set(object node, string[] path, int i, object value)
        {
            if (i == path.Length) return value;
            Dictionary<string, object> d = node as Dictionary<string, object> ?? new Dictionary<string, object>();
            object child;
            d.TryGetValue(path[i], out child);
            child = set(child, path, i + 1, value);
            if (child == null) d.Remove(path[i]);
            else d[path[i]] = child;
            return d.Count == 0 ? null : d;
        }

        internal static string[] split(string path)
        {
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // Firebase key order: keys that are 32-bit integers first, by number, then the rest as text.
        internal static int compareKeys(string a, string b)
        {
            int x, y;
            bool ia = int.TryParse(a, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out x);
            bool ib = int.TryParse(b, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out y);
            if (ia && ib) return x.CompareTo(y);
            if (ia != ib) return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }

        // Firebase value order: null, false, true, numbers, strings, maps.
        internal static int compareValues(object a, object b)
        {
            int ra = rank(a), rb = rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            if (ra == 3) return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            if (ra == 4) return string.CompareOrdinal((string)a, (string)b);
            return 0;
        }

        static int rank(object v)
        {
            if (v == null) return 0;
            if (v is bool) return (bool)v ? 2 : 1;
            if (v is string) return 4;
            if (v is Dictionary<string, object>) return 5;
            return 3;
        }
    }

    public class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message) { }
    }

    public class Query
    {
        internal readonly string[] path;
        string orderChild;
        bool hasStart, hasEnd;
        object start, end;
        int limit = -1;

        internal Query(string[] path) { this.path = path; }

        Query with(Action<Query> change)
        {
            Query q = new Query(path) { orderChild = orderChild, hasStart = hasStart, hasEnd = hasEnd, start = start, end = end, limit = limit };
            change(q);
            return q;
        }

        public Query OrderByChild(string path) { return with(q => q.orderChild = path); }
        public Query StartAt(string value) { return with(q => { q.hasStart = true; q.start = value; }); }
        public Query EndAt(string value) { return with(q => { q.hasEnd = true; q.end = value; }); }
        public Query LimitToFirst(int limit) { return with(q => q.limit = limit); }

        public Task<DataSnapshot> GetValueAsync()
        {
            return FirebaseApp.run(() =>
            {
                object value = FirebaseDatabase.find(FirebaseDatabase.load(), path);
                string key = path.Length == 0 ? null : path[path.Length - 1];
                Dictionary<string, object> map = value as Dictionary<string, object>;
                if (map == null || (orderChild == null && !hasStart && !hasEnd && limit < 0)) return new DataSnapshot(key, value, null);

                // Children in the query's order (by the child's value, or by key), filtered and limited.
                string[] childPath = orderChild == null ? null : FirebaseDatabase.split(orderChild);
                // With no OrderByChild, each child is sorted and filtered by its key compared as
                // plain text, so "10" comes before "2". Firebase orders a query that has no order
                // call by priority instead.
                Func<string, object> sortValue = k => childPath == null ? k : FirebaseDatabase.find(map[k], childPath);
                List<string> keys = map.Keys.ToList();
                keys.Sort((a, b) =>
                {
                    int c = FirebaseDatabase.compareValues(sortValue(a), sortValue(b));
                    return c != 0 ? c : FirebaseDatabase.compareKeys(a, b);
                });
                IEnumerable<string> chosen = keys.Where(k =>
                    (!hasStart || FirebaseDatabase.compareValues(sortValue(k), start) >= 0) &&
                    (!hasEnd || FirebaseDatabase.compareValues(sortValue(k), end) <= 0));
                if (limit >= 0) chosen = chosen.Take(limit);
                List<string> order = chosen.ToList();
                Dictionary<string, object> result = new Dictionary<string, object>();
                foreach (string k in order) result[k] = map[k];
                return new DataSnapshot(key, result.Count == 0 ? null : result, order);
            });
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path) { }

        public DatabaseReference Child(string pathString)
        {
            // Keys are not checked here, whereas Firebase rejects a path containing ".", "#", "$",
            // "[" or "]".
            return new DatabaseReference(path.Concat(FirebaseDatabase.split(pathString)).ToArray());
        }

        public Task SetValueAsync(object value)
        {
            return FirebaseApp.run(() =>
            {
                object v = FirebaseDatabase.normalize(value);
                Dictionary<string, object> root = FirebaseDatabase.set(FirebaseDatabase.load(), path, 0, v) as Dictionary<string, object>;
                FirebaseDatabase.save(root ?? new Dictionary<string, object>());
                return true;
            });
        }
    }

    public class DataSnapshot
    {
        readonly object value;
        readonly List<string> order;

        internal DataSnapshot(string key, object value, List<string> order)
        {
            Key = key;
            this.value = value;
            this.order = order;
        }

        public string Key { get; private set; }
        public object Value { get { return value; } }
        public bool Exists { get { return value != null; } }

        Dictionary<string, object> map { get { return value as Dictionary<string, object>; } }

        public long ChildrenCount { get { return map == null ? 0 : map.Count; } }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (map == null) return new DataSnapshot[0];
                List<string> keys = order;
                if (keys == null)
                {
                    keys = map.Keys.ToList();
                    keys.Sort(FirebaseDatabase.compareKeys);
                }
                return keys.Select(k => new DataSnapshot(k, map[k], null)).ToList();
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] parts = FirebaseDatabase.split(path);
            return new DataSnapshot(parts.Length == 0 ? Key : parts[parts.Length - 1], FirebaseDatabase.find(value, parts), null);
        }

        public bool HasChild(string path) { return Child(path).Exists; }
    }
}
