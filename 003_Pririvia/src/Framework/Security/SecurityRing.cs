/*
 * A named set of security tokens that can contain child rings, so a token belongs to a ring when
 * it is in the ring's own list or any child reports it. Contains and Remove pass through to each
 * child ring. ContainsRing and RemoveRing compare only direct children, by Id and IsUserDefined
 * together. The copy constructor copies child rings recursively but adds the same token objects
 * rather than copies.
 */
using System;
using System.Collections;
using System.Security;
using System.Xml.Serialization;

namespace Pririvia.Framework.Security {
	[Serializable]
	public class SecurityRing : ISecurityRing {
	 
		private string _Name;
		private int _Id = -1;
		private ArrayList _Rings = new ArrayList();
		private ArrayList _Tokens = new ArrayList();
		private bool _IsUserDefined = true;

		public SecurityRing() { }
		
		public SecurityRing(SecurityRing ring) {
			if (ring != null) {
				_Id = ring.Id;
				_Name = ring.Name;
				_IsUserDefined = ring.IsUserDefined;
				// The cast in the foreach requires every child to be a SecurityRing.
				foreach (SecurityRing item in ring.Rings) {
					_Rings.Add(new SecurityRing(item));
				}
				foreach (object item in ring.Tokens) {
					_Tokens.Add(item);
				}
			}
		}
		
		public bool IsUserDefined {
			get { return _IsUserDefined; }
			set { _IsUserDefined = value; }
		}
		public int Id {
			get { return _Id; }
			set { _Id = value; }
		}
		public ArrayList Rings {
			get { return _Rings; }
			set { _Rings = value; }
		}
		public ArrayList Tokens {
			get { return _Tokens; }
		}

		public string Name {
			get { return _Name; }
			set { _Name = value; }
		}
	    
		/// <summary>
		/// Own tokens are matched with Equals, while GetIndex and Remove match by Id, so the two
		/// can disagree on the same token.
		/// </summary>
		public virtual bool Contains(ISecurityToken token) {
			bool found = false;
			foreach (ISecurityToken item in _Tokens) {
				if (token.Equals(item)) {
					found = true;
					break;
				}
			}
			if (!found) {
				foreach (ISecurityRing item in _Rings) {
					if (item.Contains(token)) {
						found = true;
						break;
					}
				}
			}
			return found;
		}

		public virtual void RemoveRing(ISecurityRing ring) {
			// Walks backward so that RemoveAt does not shift unvisited entries. Every direct child
			// with the same Id and IsUserDefined pair is removed.
			for (int i = _Rings.Count - 1; i >= 0; i--) {
				ISecurityRing ritem = _Rings[i] as ISecurityRing;
				if ((ritem != null) && (ritem.Id == ring.Id) && (ritem.IsUserDefined == ring.IsUserDefined)) {
					_Rings.RemoveAt(i);
				}
			}
		}

		public virtual bool ContainsRing(ISecurityRing ring) {
			bool found = false;
			foreach (ISecurityRing item in _Rings) {
				if ((item.Id == ring.Id) && (item.IsUserDefined == ring.IsUserDefined)) {
					found = true;
					break;
				}
			}
			return found;
		}
	    
		/// <summary>
		/// Returns the first position whose token Id equals token.Id, or -1 when none does.
		/// </summary>
		public int GetIndex(ISecurityToken token) {
			int index = -1;
			for (int i = 0; i < _Tokens.Count; i++) {
				ISecurityToken item = (ISecurityToken) _Tokens[i];
				if (item.Id == token.Id) {
					index = i;
					break;
				}
			}
			return index;
		}
	    
		/// <summary>
		/// Only the first matching token is removed from this ring, and each child ring is then
		/// asked to remove it as well.
		/// </summary>
		public void Remove(ISecurityToken token) {
			if (GetIndex(token) > -1) {
				_Tokens.RemoveAt(GetIndex(token));
			}
			foreach (ISecurityRing item in _Rings) {
				item.Remove(token);
			}
		}
	}
}
