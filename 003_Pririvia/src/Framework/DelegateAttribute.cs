using System;

namespace Pririvia.Framework
{
	/// <summary>
	/// Marks the event fields of the framework's objects, so that persistence can skip them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Property)]
	public class DelegateAttribute : Attribute
	{
	}
}
