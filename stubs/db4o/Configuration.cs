// Stand-in for the db4o object database, written from its callers: the settings that
// Db4o.Configure() hands out. They are global and are copied into each container when it opens.
using System;
using System.Collections.Generic;

namespace com.db4o.config
{
	public class Configuration
	{
		internal List<string> TransientAttributes = new List<string>();
		internal string PasswordText = "";
		internal bool Encrypted;
		internal bool CallsConstructors;
		private int _messageLevel;
		private j4o.io.PrintStream _out;

		/// <summary>
		/// Fields carrying this attribute (full type name, with or without "Attribute") are not stored.
		/// </summary>
		public void MarkTransient(string attributeName)
		{
			if (!TransientAttributes.Contains(attributeName))
				TransientAttributes.Add(attributeName);
		}

		// Depths are accepted only: whole object graphs are always stored and loaded.
		public void ActivationDepth(int depth)
		{
		}

		public void UpdateDepth(int depth)
		{
		}

		public void MessageLevel(int level)
		{
			_messageLevel = level;
		}

		public void Password(string password)
		{
			PasswordText = password ?? "";
		}

		public void Encrypt(bool flag)
		{
			Encrypted = flag;
		}

		/// <summary>
		/// When false, loaded objects are made without running any constructor.
		/// </summary>
		public void CallConstructors(bool flag)
		{
			CallsConstructors = flag;
		}

		public void SetOut(j4o.io.PrintStream outStream)
		{
			_out = outStream;
		}

		public ObjectClass ObjectClass(Type type)
		{
			return new ObjectClass();
		}

		internal Configuration Copy()
		{
			Configuration copy = (Configuration)MemberwiseClone();
			copy.TransientAttributes = new List<string>(TransientAttributes);
			return copy;
		}

		internal void Log(string message)
		{
			if (_messageLevel <= 0)
				return;
			if (_out != null)
				_out.Println("db4o: " + message);
			else
				Console.WriteLine("db4o: " + message);
		}
	}

	public class ObjectClass
	{
		internal ObjectClass()
		{
		}

		public ObjectField ObjectField(string fieldName)
		{
			return new ObjectField();
		}

		// Accepted only: whole object graphs are always loaded.
		public void MaximumActivationDepth(int depth)
		{
		}
	}

	public class ObjectField
	{
		internal ObjectField()
		{
		}

		// Accepted only: queries scan every stored object of the class.
		public void Indexed(bool flag)
		{
		}
	}
}
