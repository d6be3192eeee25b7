// Stand-in for the db4o object database, written from its callers: queries built from nodes
// (Descend) and constraints on them (Constrain, with Not/And/Or/Smaller/Greater/Equal).
// A node reached through a list stands for each of its elements in turn; an object matches when
// some choice of elements satisfies all constraints, so constraints under one such node apply to
// the same element.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.db4o.query
{
	public class Query
	{
		private readonly ObjectContainer _container;
		private readonly Query _parent;
		private readonly string _field;
		private readonly Dictionary<string, Query> _children = new Dictionary<string, Query>();
		internal readonly List<Constraint> Constraints;

		internal Query(ObjectContainer container)
		{
			_container = container;
			Constraints = new List<Constraint>();
		}

		private Query(Query parent, string field)
		{
			_container = parent._container;
			_parent = parent;
			_field = field;
			Constraints = parent.Constraints;
		}

		/// <summary>
		/// A Type restricts the node to that class (subclasses included); any other value must
		/// equal the node's value.
		/// </summary>
		public Constraint Constrain(object value)
		{
			Constraint constraint = new Constraint(this, value);
			Constraints.Add(constraint);
			return constraint;
		}

		/// <summary>
		/// The field of that declared name, looked up through the base classes too.
		/// </summary>
		public Query Descend(string fieldName)
		{
			Query child;
			if (!_children.TryGetValue(fieldName, out child))
				_children[fieldName] = child = new Query(this, fieldName);
			return child;
		}

		public ObjectSet Execute()
		{
			List<Constraint> top = Constraints.Where(c => !c.Joined).ToList();
			HashSet<Query> constrained = new HashSet<Query>(Constraints.Where(c => c.Node != null).Select(c => c.Node));
			List<Query> nodes = new List<Query>();
			Collect(constrained, nodes);
			Type type = top.Where(c => c.Node == this && c.IsClass).Select(c => (Type)c.Value).FirstOrDefault();
			List<object> result = new List<object>();
			foreach (object candidate in _container.Candidates(type))
			{
				Dictionary<Query, object> binding = new Dictionary<Query, object>();
				binding[this] = candidate;
				if (Bind(nodes, 1, binding, top))
					result.Add(candidate);
			}
			return new ObjectSet(result);
		}

		/// <summary>
		/// This node and the ones under it that lead to a constraint, parents first.
		/// </summary>
		private bool Collect(HashSet<Query> constrained, List<Query> nodes)
		{
			int at = nodes.Count;
			nodes.Add(this);
			bool used = constrained.Contains(this);
			foreach (Query child in _children.Values)
				used |= child.Collect(constrained, nodes);
			if (!used && _parent != null)
				nodes.RemoveRange(at, nodes.Count - at);
			return used;
		}

		private static bool Bind(List<Query> nodes, int index, Dictionary<Query, object> binding, List<Constraint> top)
		{
			if (index == nodes.Count)
				return top.All(c => c.Evaluate(binding));
			Query node = nodes[index];
			object value = DbFile.FieldValue(binding[node._parent], node._field);
			foreach (object choice in value is IList ? (IList)value : new[] { value })
			{
				binding[node] = choice;
				if (Bind(nodes, index + 1, binding, top))
					return true;
			}
			return false;
		}
	}

	public class Constraint
	{
		internal readonly Query Node;
		internal readonly object Value;
		internal bool Joined;
		private readonly List<Constraint> _all;
		private readonly Constraint _left, _right;
		private readonly bool _or;
		private bool _not, _smaller, _greater, _equal;

		internal Constraint(Query node, object value)
		{
			Node = node;
			Value = value;
			_all = node.Constraints;
		}

		private Constraint(Constraint left, Constraint right, bool or)
		{
			_left = left;
			_right = right;
			_or = or;
			_all = left._all;
			left.Joined = right.Joined = true;
		}

		internal bool IsClass
		{
			get { return Value is Type && !_not; }
		}

		public Constraint Not()
		{
			_not = !_not;
			return this;
		}

		public Constraint And(Constraint with)
		{
			return Join(with, false);
		}

		public Constraint Or(Constraint with)
		{
			return Join(with, true);
		}

		public Constraint Smaller()
		{
			_smaller = true;
			return this;
		}

		public Constraint Greater()
		{
			_greater = true;
			return this;
		}

		/// <summary>
		/// Alone it is plain equality; with Smaller or Greater it also admits equal values.
		/// </summary>
		public Constraint Equal()
		{
			_equal = true;
			return this;
		}

		private Constraint Join(Constraint with, bool or)
		{
			Constraint joined = new Constraint(this, with, or);
			_all.Add(joined);
			return joined;
		}

		internal bool Evaluate(Dictionary<Query, object> binding)
		{
			bool result;
			if (Node == null)
				result = _or ? _left.Evaluate(binding) || _right.Evaluate(binding) : _left.Evaluate(binding) && _right.Evaluate(binding);
			else
				result = Test(binding[Node]);
			return result != _not;
		}

		private bool Test(object value)
		{
			if (Value is Type)
				return value != null && ((Type)Value).IsInstanceOfType(value);
			object wanted = Value;
			if (value != null && wanted != null && value.GetType() != wanted.GetType() && IsNumber(value) && IsNumber(wanted))
			{
				try
				{
					decimal a = Convert.ToDecimal(value, CultureInfo.InvariantCulture), b = Convert.ToDecimal(wanted, CultureInfo.InvariantCulture);
					value = a;
					wanted = b;
				}
				catch (Exception e) when (e is OverflowException || e is InvalidCastException)
				{
				}
			}
			if (!_smaller && !_greater)
				return Equals(value, wanted);
			if (!(value is IComparable) || wanted == null || value.GetType() != wanted.GetType())
				return false;
			int order = ((IComparable)value).CompareTo(wanted);
			return (_smaller && order < 0) || (_greater && order > 0) || (_equal && order == 0);
		}

		private static bool IsNumber(object value)
		{
			return value is Enum || value is decimal || (value.GetType().IsPrimitive && !(value is bool) && !(value is char));
		}
	}
}
