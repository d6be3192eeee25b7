/*
 * Defines three event data classes with public fields and no EventArgs base. One describes a
 * proposed value change in a data context with a Cancel flag, one a request for a node by id with
 * a Found flag that starts false, and one a lock id in a context with a locking flag.
 */
using System;

namespace Pririvia.eSubmit.Core.Business 
{
	public class DataChangingEventArgs
	{
		public eDataContext Context;
		public object OldValue;
		public object NewValue;
		public bool Cancel;

		public DataChangingEventArgs( eDataContext context, object oldValue, object newValue )
		{
			this.Context = context;
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}
	}

	public class RequestNodeEventArgs
	{
		public Guid NodeId;
		public eDataNode Node;
		public bool Found;

		public RequestNodeEventArgs( Guid id, eDataNode node )
		{
			this.NodeId = id;
			this.Node = node;
			this.Found = false;
		}
	}

	public class LockEventArgs
	{
		public eDataContext Context;
		public string LockId;
		public bool IsLocking;

		public LockEventArgs( eDataContext context, string lockId, bool isLocking )
		{
			this.Context = context;
			this.LockId = lockId;
			this.IsLocking = isLocking;
		}
	}
}
