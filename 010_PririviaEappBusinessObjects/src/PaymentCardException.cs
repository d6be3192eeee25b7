/*
 * Exception types for payment card handling. PaymentCardException is the base, and the sequence
 * and response-code validation exceptions derive from it, so a single catch of the base handles
 * all three. Each type is marked serializable, and its protected constructor rebuilds its state
 * through the base serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Pririvia.Eapp.BusinessObjects
{
	[Serializable]
	public class PaymentCardException : Exception
	{
		public PaymentCardException()
		{}

		public PaymentCardException(string message):base(message)
		{}

		public PaymentCardException(string message, System.Exception inner):base(message, inner)
		{}

		/// <summary>
		/// The runtime uses this constructor when deserializing; both derived types chain through
		/// it, so their serialized state is restored by Exception itself.
		/// </summary>
		protected PaymentCardException ( SerializationInfo info, StreamingContext context):base(info, context)
		{}
	}



	[Serializable]
	public class PaymentCardSequenceException : PaymentCardException
	{
		public PaymentCardSequenceException()
		{}

		public PaymentCardSequenceException(string message):base(message)
		{}

		public PaymentCardSequenceException(string message, System.Exception inner):base(message, inner)
		{}

		protected PaymentCardSequenceException ( SerializationInfo info, StreamingContext context):base(info, context)
		{}
	}

	[Serializable]
	public class PaymentCardResponseCodeValidationException : PaymentCardException
	{
		public PaymentCardResponseCodeValidationException()
		{}

		public PaymentCardResponseCodeValidationException(string message):base(message)
		{}

		public PaymentCardResponseCodeValidationException(string message, System.Exception inner):base(message, inner)
		{}

		protected PaymentCardResponseCodeValidationException ( SerializationInfo info, StreamingContext context):base(info, context)
		{}
	}
}
