// Stand-in for the db4o object database, written from its callers: the output stream that
// Configuration.SetOut takes. The project subclasses it and overrides the three writers.
using System;
using System.IO;

namespace j4o.io
{
	public class PrintStream
	{
		private readonly TextWriter _writer;

		/// <summary>
		/// Writes to the stream, or to the console when it is null.
		/// </summary>
		public PrintStream(Stream stream)
		{
			_writer = stream == null ? Console.Out : new StreamWriter(stream) { AutoFlush = true };
		}

		public virtual void Println()
		{
			_writer.WriteLine();
		}

		public virtual void Println(object o)
		{
			_writer.WriteLine(o);
		}

		public virtual void Print(object o)
		{
			_writer.Write(o);
		}
	}
}
