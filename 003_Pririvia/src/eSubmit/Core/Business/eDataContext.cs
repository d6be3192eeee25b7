using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

using Pririvia.eSubmit.Core.Design;

namespace Pririvia.eSubmit.Core.Business
{
    /// <summary>
    /// A dotted data path stored as separate keys. Ordering, equality and hashing all use the
    /// joined Key, so two contexts with the same path are equal.
    /// </summary>
    [TypeConverter(typeof(eDataContextConverter)), Serializable]
	public class eDataContext : IComparable
	{
		private List<string> _Keys = new List<string>();

		public string[] Keys
		{
			get { return _Keys.ToArray(); }
			// Assigned keys are normalised by ParseKeys. Add and AddRange append without
			// normalising.
			set { _Keys = new List<string>(ParseKeys(value)); }
		}

		public int Count
		{
			get { return _Keys.Count; }
		}

		public string Key
		{
			get { return string.Join(".", Keys); }
		}

		public eDataContext()
		{
		}
		public eDataContext(params string[] keys)
		{
			_Keys.AddRange(ParseKeys(keys));
		}

		public string GetFirstKey()
		{
			// Throws on an empty context.
			return _Keys[0];
		}
		public string GetLastKey()
		{
			return _Keys[(_Keys.Count - 1)];
		}

		public void Add(string item)
		{
			_Keys.Add(item);
		}

		public void AddRange(IEnumerable<string> collection)
		{
			_Keys.AddRange(collection);
		}

		public int CompareTo(object obj)
		{
			eDataContext eKey = obj as eDataContext;
			if (eKey == null)
			{
				// Throws for null or any object that is not an eDataContext. Equals checks the
				// type first and returns false for those.
				throw new Exception("Object is not correct type.");
			}
			int diff = this.Key.CompareTo(eKey.Key);

			return diff;
		}

        /// <summary>
        /// Checks (by string) if the passed in context is contained inside this context.
        /// </summary>
        /// <param name="context">The context to check.</param>
        /// <returns>True if the passed in context starts with the value of this context.</returns>
		public bool IsParentOf(eDataContext context)
		{
			// The trailing dot stops "A.B" from being treated as the parent of "A.BC". A context
			// is never its own parent.
			return context.Key.StartsWith(Key + ".");
		}

		protected string[] ParseKeys(string[] keys)
		{
            // Keys are joined, split again on dots, and empty segments dropped. Both {"A.B", "",
            // "C"} and "A..B.C." give A, B, C.
            string segment = "";
            string delim = "";

            foreach (string k in keys)
            {
				if (!String.IsNullOrEmpty(k))
				{
					segment += delim + k;
					delim = ".";
				}

            }

            string[] segments = segment.Split(new char[] { '.' });
            segment = "";
            delim = "";
            foreach (string s in segments)
            {
                if (!String.IsNullOrEmpty(s))
                {
                    segment += delim + s;
                    delim = ".";
                }
            }

            if (!String.IsNullOrEmpty(segment))
            {
                return segment.Split(new char[] { '.' });
            }
            return new string[] {};
		}

		public static eDataContext operator +(eDataContext lhs, string rhs)
		{
			if (lhs == null)
			{
				return null;
			}
			return new eDataContext(lhs.Key, rhs);
		}

		public static eDataContext operator +(string lhs, eDataContext rhs)
		{
			if (rhs == null)
			{
				return null;
			}
			return new eDataContext(lhs, rhs.Key);
		}

		public static eDataContext operator -(eDataContext lhs, string rhs)
		{
			if (lhs == null)
			{
				return null;
			}
			// When Key ends with rhs, that trailing rhs is cut.
			// Otherwise the same lhs instance is returned.
			if (lhs.Key.EndsWith(rhs))
			{
				return new eDataContext(lhs.Key.Remove(lhs.Key.Length - rhs.Length));
			}
			return lhs;
		}

		public static eDataContext operator -(string lhs, eDataContext rhs)
		{
			if (rhs == null)
			{
				return null;
			}
			// A leading lhs (whole segments) is removed and ParseKeys drops the leftover dot.
			// Otherwise the same rhs instance is returned.
			if (rhs.Key == lhs || rhs.Key.StartsWith(lhs + "."))
			{
				return new eDataContext(rhs.Key.Remove(rhs.Key.IndexOf(lhs), lhs.Length));
			}
			return rhs;
		}

		public override string ToString()
		{
			return this.Key;
		}

		public override int GetHashCode()
		{
			return this.Key.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is eDataContext))
			{
				return false;
			}
			return this.CompareTo(obj) == 0;
		}
	}
}
