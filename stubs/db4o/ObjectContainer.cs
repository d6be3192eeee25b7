// Stand-in for the db4o object database, written from its callers: one open database file.
// The whole file is read when it opens. Set stores an object with everything it refers to (one
// record per object, see DbFile.cs); Commit and Close write the file. Within one container a stored
// object always comes back as the same instance, and setting it again updates its record.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Linq;
using com.db4o.config;

namespace com.db4o
{
	public class ObjectContainer
	{
		private readonly string _path;
		private readonly Configuration _config;
		private readonly SortedDictionary<int, XElement> _records = new SortedDictionary<int, XElement>();
		private readonly Dictionary<int, object> _live = new Dictionary<int, object>();
		private readonly Dictionary<object, int> _ids = new Dictionary<object, int>(new SameObject());
		private readonly Dictionary<FieldInfo, bool> _skip = new Dictionary<FieldInfo, bool>();
		private int _nextId = 1;

		internal ObjectContainer(string path, Configuration config)
		{
			_path = path;
			_config = config;
			if (File.Exists(path))
			{
				foreach (XElement record in DbFile.Read(path, config).Elements("o"))
				{
					int id = (int)record.Attribute("id");
					_records[id] = record;
					_nextId = Math.Max(_nextId, id + 1);
				}
			}
			else
				Save(path);
			config.Log("opened " + path);
		}

		/// <summary>
		/// Stores the object and everything it refers to; an object already known is updated.
		/// </summary>
		public void Set(object obj)
		{
			if (obj == null || obj is string || obj.GetType().IsValueType)
				return;
			// Every object reachable from obj is rewritten on each Set, including ones already
			// stored. db4o by default updates only the object passed to Set and leaves already
			// stored member objects as they were.
			Store(obj, new HashSet<object>(new SameObject()));
		}

		/// <summary>
		/// A Type gives all its stored objects, subclasses included; null gives all objects; any
		/// other object is an example whose non-default fields must match.
		/// </summary>
		public ObjectSet Get(object template)
		{
			Type type = template as Type ?? (template == null ? null : template.GetType());
			bool example = template != null && !(template is Type);
			return new ObjectSet(Candidates(type).Where(o => !example || Like(template, o, new HashSet<object>(new SameObject()))).ToList());
		}

		/// <summary>
		/// Removes this object's record only; objects it refers to stay stored.
		/// </summary>
		public void Delete(object obj)
		{
			int id;
			if (obj == null || !_ids.TryGetValue(obj, out id))
				return;
			_records.Remove(id);
			_live.Remove(id);
			_ids.Remove(obj);
		}

		public void Commit()
		{
			Save(_path);
		}

		public void Close()
		{
			// After Close, this stub goes on working on the same records and file. db4o throws
			// DatabaseClosedException on calls to a closed container.
			Commit();
			_config.Log("closed " + _path);
		}

		public com.db4o.query.Query Query()
		{
			return new com.db4o.query.Query(this);
		}

		public ext.ExtObjectContainer Ext()
		{
			return (ext.ExtObjectContainer)this;
		}

		internal void Save(string path)
		{
			DbFile.Write(path, _records.Values, _config);
		}

		/// <summary>
		/// Stored objects of the type (all when null), in insertion order.
		/// </summary>
		internal IEnumerable<object> Candidates(Type type)
		{
			foreach (KeyValuePair<int, XElement> record in _records.ToList())
			{
				Type stored = DbFile.ResolveType((string)record.Value.Attribute("t"));
				if (stored == null || (type != null && !type.IsAssignableFrom(stored)))
					continue;
				object obj = Load(record.Key);
				if (obj != null)
					yield return obj;
			}
		}

		private int Store(object obj, HashSet<object> done)
		{
			int id;
			if (!_ids.TryGetValue(obj, out id))
				Register(id = _nextId++, obj);
			if (done.Add(obj))
				_records[id] = Record(obj, id, done);
			return id;
		}

		private void Register(int id, object obj)
		{
			_ids[obj] = id;
			_live[id] = obj;
		}

		private XElement Record(object obj, int id, HashSet<object> done)
		{
			Type type = obj.GetType();
			XElement record = new XElement("o", new XAttribute("id", id), new XAttribute("t", DbFile.TypeName(type)));
			if (obj is byte[])
				record.Value = Convert.ToBase64String((byte[])obj);
			else if (obj is Array)
			{
				if (((Array)obj).Rank != 1)
					throw new NotSupportedException("db4o: only one-dimensional arrays can be stored.");
				foreach (object item in (Array)obj)
					record.Add(Value("i", null, item, done));
			}
			else if (obj is IDictionary && DbFile.IsCollection(type))
			{
				object comparer = DbFile.KeyComparer((IDictionary)obj);
				if (comparer != null)
					record.Add(Value("c", null, comparer, done));
				foreach (DictionaryEntry entry in (IDictionary)obj)
					record.Add(Value("k", null, entry.Key, done), Value("v", null, entry.Value, done));
			}
			else if (obj is IList && DbFile.IsCollection(type))
			{
				foreach (object item in (IList)obj)
					record.Add(Value("i", null, item, done));
			}
			else
				WriteFields(record, obj, done);
			return record;
		}

		private void WriteFields(XElement e, object obj, HashSet<object> done)
		{
			foreach (KeyValuePair<string, FieldInfo> field in DbFile.Fields(obj.GetType()))
				if (!Skip(field.Value))
					e.Add(Value("f", field.Key, field.Value.GetValue(obj), done));
		}

		private XElement Value(string tag, string name, object value, HashSet<object> done)
		{
			XElement e = new XElement(tag);
			if (name != null)
				e.SetAttributeValue("n", name);
			if (value == null || value is Delegate || value is IntPtr || value is UIntPtr)
				return e;
			Type type = value.GetType();
			if (DbFile.IsPlain(type))
			{
				e.SetAttributeValue("t", DbFile.PlainTypeName(value));
				DbFile.WriteText(e, value);
			}
			else if (type.IsValueType)
			{
				e.SetAttributeValue("t", DbFile.TypeName(type));
				WriteFields(e, value, done);
			}
			else
				e.SetAttributeValue("r", Store(value, done));
			return e;
		}

		/// <summary>
		/// Delegate and event fields, pointers, and fields marked transient are never stored.
		/// </summary>
		private bool Skip(FieldInfo field)
		{
			bool skip;
			if (!_skip.TryGetValue(field, out skip))
			{
				skip = typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType.IsPointer
					|| field.GetCustomAttributes(false).Select(a => a.GetType().FullName)
						.Any(n => _config.TransientAttributes.Any(t => n == t || n == t + "Attribute"));
				_skip[field] = skip;
			}
			return skip;
		}

		/// <summary>
		/// Loading follows every reference to the end, so an object comes back with its whole
		/// graph. db4o activates only down to the configured activation depth, five levels by
		/// default.
		/// </summary>
		private object Load(int id)
		{
			object obj;
			XElement record;
			if (_live.TryGetValue(id, out obj))
				return obj;
			if (!_records.TryGetValue(id, out record))
				return null;
			Type type = DbFile.ResolveType((string)record.Attribute("t"));
			if (type == null)
				return null;
			if (type == typeof(byte[]))
			{
				Register(id, obj = Convert.FromBase64String(record.Value));
				return obj;
			}
			if (type.IsArray)
			{
				List<XElement> items = record.Elements("i").ToList();
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				Register(id, array);
				for (int i = 0; i < items.Count; i++)
				{
					object item = Read(items[i]);
					if (item != null)
						array.SetValue(item, i);
				}
				return array;
			}
			bool collection = DbFile.IsCollection(type);
			XElement comparer = record.Element("c");
			obj = !collection ? New(type) : comparer == null ? Activator.CreateInstance(type, true) : Activator.CreateInstance(type, Read(comparer));
			Register(id, obj);
			if (collection && obj is IDictionary)
			{
				foreach (var entry in record.Elements("k").Zip(record.Elements("v"), (k, v) => new { k, v }))
				{
					object key = Read(entry.k);
					if (key != null)
						((IDictionary)obj)[key] = Read(entry.v);
				}
			}
			else if (collection)
			{
				foreach (XElement item in record.Elements("i"))
					((IList)obj).Add(Read(item));
			}
			else
				ReadFields(record, obj);
			return obj;
		}

		private object New(Type type)
		{
			ConstructorInfo constructor = _config.CallsConstructors
				? type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
				: null;
			return constructor != null ? constructor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
		}

		private void ReadFields(XElement e, object obj)
		{
			Dictionary<string, FieldInfo> fields = DbFile.Fields(obj.GetType());
			foreach (XElement f in e.Elements("f"))
			{
				FieldInfo field;
				if (!fields.TryGetValue((string)f.Attribute("n"), out field) || Skip(field))
					continue;
				object value = Read(f);
				Type target = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
				if (value != null ? target.IsInstanceOfType(value) : (!field.FieldType.IsValueType || target != field.FieldType))
					field.SetValue(obj, value);
			}
		}

		private object Read(XElement e)
		{
			XAttribute reference = e.Attribute("r"), typeName = e.Attribute("t");
			if (reference != null)
				return Load((int)reference);
			Type type = typeName == null ? null : DbFile.ResolveType(typeName.Value);
			if (type == null)
				return null;
			if (DbFile.IsPlain(type))
				return DbFile.ReadText(e, type);
			object boxed = FormatterServices.GetUninitializedObject(type);
			ReadFields(e, boxed);
			return boxed;
		}

		/// <summary>
		/// Query by example: every non-default field of the example must match, nested objects
		/// recursively; collections are not compared.
		/// </summary>
		private bool Like(object example, object obj, HashSet<object> seen)
		{
			if (!seen.Add(example))
				return true;
			foreach (FieldInfo field in DbFile.Fields(example.GetType()).Values)
			{
				object want = field.GetValue(example);
				if (Skip(field) || want == null || (want is IEnumerable && !(want is string)))
					continue;
				Type type = want.GetType();
				if (type.IsValueType && want.Equals(Activator.CreateInstance(type)))
					continue;
				object have = field.GetValue(obj);
				if (DbFile.IsPlain(type) || type.IsValueType ? !want.Equals(have) : (have == null || !Like(want, have, seen)))
					return false;
			}
			return true;
		}

		private class SameObject : IEqualityComparer<object>
		{
			public new bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
