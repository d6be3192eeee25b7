// Stand-in for the db4o object database, written from its callers: the text file behind a
// container, and the reflection it stores objects with.
//
// File format (XML, UTF-8):
//   <db4o>
//     <o id="1" t="Ns.Class, Assembly">            one record per stored object, in insertion order
//       <f n="_Name" t="System.String, mscorlib">x</f>   field holding a plain value
//       <f n="_Owner" r="2" />                         field pointing at record 2
//       <f n="_Other" />                               null
//     </o>
//     <o id="2" t="System.Collections.ArrayList, mscorlib"><i r="3" /><i t="..">..</i></o>
//     <o id="4" t="System.Collections.Hashtable, mscorlib"><c ../><k ../><v ../></o>  c: key comparer
//     <o id="5" t="System.Byte[], mscorlib">base64</o>
//   </db4o>
// Plain values are primitives, string, decimal, DateTime (round-trip "o"), enums (by name), Type
// and the StringComparer instances (by name); structs are written inline with their fields. A field hidden by one of the same name in a
// subclass is named "Declaring.Type:name". Type names are assembly-qualified without version.
// An encrypted file is <db4o encrypted="aes">base64(salt, iv, AES of the plain file)</db4o>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using com.db4o.config;

namespace com.db4o
{
	internal static class DbFile
	{
		private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
		private static readonly string[] ComparerNames = { "Ordinal", "OrdinalIgnoreCase", "InvariantCulture", "InvariantCultureIgnoreCase", "CurrentCulture", "CurrentCultureIgnoreCase" };
		private static readonly Dictionary<Type, Dictionary<string, FieldInfo>> FieldCache = new Dictionary<Type, Dictionary<string, FieldInfo>>();

		internal static XElement Read(string path, Configuration config)
		{
			string text = File.ReadAllText(path);
			if (text.Trim().Length == 0)
				return new XElement("db4o");
			XElement root = XElement.Parse(text, LoadOptions.PreserveWhitespace);
			if (root.Attribute("encrypted") == null)
				return root;
			try
			{
				byte[] data = Convert.FromBase64String(root.Value);
				byte[] plain = Crypt(data.Skip(32).ToArray(), config.PasswordText, data.Take(16).ToArray(), data.Skip(16).Take(16).ToArray(), false);
				return XElement.Parse(Encoding.UTF8.GetString(plain), LoadOptions.PreserveWhitespace);
			}
			catch (Exception e) when (e is CryptographicException || e is XmlException || e is FormatException || e is ArgumentException)
			{
				throw new IOException("db4o: " + path + " is encrypted and cannot be read with this password.", e);
			}
		}

		internal static void Write(string path, IEnumerable<XElement> records, Configuration config)
		{
			string text = ToText(new XElement("db4o", records));
			if (config.Encrypted)
			{
				byte[] salt = new byte[16], iv = new byte[16];
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				{
					random.GetBytes(salt);
					random.GetBytes(iv);
				}
				byte[] secret = Crypt(Encoding.UTF8.GetBytes(text), config.PasswordText, salt, iv, true);
				text = ToText(new XElement("db4o", new XAttribute("encrypted", "aes"), Convert.ToBase64String(salt.Concat(iv).Concat(secret).ToArray())));
			}
			File.WriteAllText(path, text, new UTF8Encoding(false));
		}

		private static string ToText(XElement root)
		{
			StringBuilder text = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true, NewLineHandling = NewLineHandling.Entitize };
			using (XmlWriter writer = XmlWriter.Create(text, settings))
				root.WriteTo(writer);
			return text.ToString();
		}

		private static byte[] Crypt(byte[] data, string password, byte[] salt, byte[] iv, bool encrypt)
		{
			using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password ?? "", salt, 10000))
			using (Aes aes = Aes.Create())
			using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor(key.GetBytes(32), iv) : aes.CreateDecryptor(key.GetBytes(32), iv))
				return transform.TransformFinalBlock(data, 0, data.Length);
		}

		/// <summary>
		/// Values written as text rather than as records or inline structs.
		/// </summary>
		internal static bool IsPlain(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
				|| type == typeof(DateTime) || typeof(Type).IsAssignableFrom(type) || typeof(StringComparer).IsAssignableFrom(type);
		}

		/// <summary>
		/// The name a plain value's type is written under, the same on every runtime.
		/// </summary>
		internal static string PlainTypeName(object value)
		{
			return TypeName(value is Type ? typeof(Type) : value is StringComparer ? typeof(StringComparer) : value.GetType());
		}

		internal static void WriteText(XElement e, object value)
		{
			string text = value as string;
			if (text != null)
			{
				try
				{
					XmlConvert.VerifyXmlChars(text);
				}
				catch (XmlException)
				{
					e.SetAttributeValue("b64", "1");
					text = Convert.ToBase64String(Encoding.Unicode.GetBytes(text));
				}
			}
			else if (value is char)
				text = ((int)(char)value).ToString(CultureInfo.InvariantCulture);
			else if (value is DateTime)
				text = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
			else if (value is double || value is float)
				text = ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
			else if (value is Type)
				text = TypeName((Type)value);
			else if (value is StringComparer)
				text = ComparerNames.FirstOrDefault(n => value.Equals(typeof(StringComparer).GetProperty(n).GetValue(null))) ?? "InvariantCulture";
			else
				text = Convert.ToString(value, CultureInfo.InvariantCulture);
			e.Value = text;
		}

		internal static object ReadText(XElement e, Type type)
		{
			string text = e.Value;
			if (type == typeof(string))
				return e.Attribute("b64") == null ? text : Encoding.Unicode.GetString(Convert.FromBase64String(text));
			if (type == typeof(char))
				return (char)int.Parse(text, CultureInfo.InvariantCulture);
			if (type == typeof(DateTime))
				return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (type.IsEnum)
				return Enum.Parse(type, text);
			if (typeof(Type).IsAssignableFrom(type))
				return ResolveType(text);
			if (typeof(StringComparer).IsAssignableFrom(type))
				return typeof(StringComparer).GetProperty(text).GetValue(null);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Framework lists and dictionaries are stored by their items (and a dictionary's key
		/// comparer, when it is a StringComparer); any other class by its fields.
		/// </summary>
		internal static bool IsCollection(Type type)
		{
			return (typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type))
				&& (type.Assembly == typeof(object).Assembly || type.Assembly == typeof(Uri).Assembly);
		}

		internal static StringComparer KeyComparer(IDictionary dictionary)
		{
			PropertyInfo property = dictionary.GetType().GetProperty("Comparer", BindingFlags.Instance | BindingFlags.Public)
				?? dictionary.GetType().GetProperty("EqualityComparer", BindingFlags.Instance | BindingFlags.NonPublic);
			return property == null ? null : property.GetValue(dictionary) as StringComparer;
		}

		/// <summary>
		/// Instance fields of the class and all its bases, most derived first.
		/// </summary>
		internal static Dictionary<string, FieldInfo> Fields(Type type)
		{
			lock (FieldCache)
			{
				Dictionary<string, FieldInfo> fields;
				if (FieldCache.TryGetValue(type, out fields))
					return fields;
				fields = new Dictionary<string, FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						fields[fields.ContainsKey(f.Name) ? t.FullName + ":" + f.Name : f.Name] = f;
				return FieldCache[type] = fields;
			}
		}

		internal static object FieldValue(object owner, string name)
		{
			FieldInfo field;
			return owner != null && Fields(owner.GetType()).TryGetValue(name, out field) ? field.GetValue(owner) : null;
		}

		internal static string TypeName(Type type)
		{
			return BareName(type) + ", " + type.Assembly.GetName().Name;
		}

		private static string BareName(Type type)
		{
			if (type.IsArray)
				return BareName(type.GetElementType()) + "[" + new string(',', type.GetArrayRank() - 1) + "]";
			if (type.IsGenericType && !type.IsGenericTypeDefinition)
				return type.GetGenericTypeDefinition().FullName + "[" + string.Join(",", type.GetGenericArguments().Select(a => "[" + TypeName(a) + "]")) + "]";
			return type.FullName;
		}

		/// <summary>
		/// Null when the type is in none of the loaded or loadable assemblies.
		/// </summary>
		internal static Type ResolveType(string name)
		{
			lock (Types)
			{
				Type type;
				if (Types.TryGetValue(name, out type))
					return type;
				type = Type.GetType(name, FindAssembly, null, false);
				if (type == null)
				{
					int comma = name.LastIndexOf(", ", StringComparison.Ordinal);
					string bare = comma < 0 ? name : name.Substring(0, comma);
					type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(bare)).FirstOrDefault(t => t != null);
				}
				return Types[name] = type;
			}
		}

		private static Assembly FindAssembly(AssemblyName name)
		{
			Assembly found = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name);
			try
			{
				return found ?? Assembly.Load(name);
			}
			catch (IOException)
			{
				return null;
			}
		}
	}
}
