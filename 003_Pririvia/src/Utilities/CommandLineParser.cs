/*
 * Registers the options a program accepts, then matches each command-line token against them and
 * collects every match in ArgumentCollection. Call AddAvailableArgument for each option before
 * Parse. Parse hands each token to FindArgument, and when the matched option needs data, the
 * following token becomes its Data and is not matched itself.
 */
using System;

namespace Pririvia.Utilities
{
    public class CommandLineParser
    {
        private ArgumentList _ArgumentCollection = new ArgumentList();
        public ArgumentList ArgumentCollection
        {
            get { return _ArgumentCollection; }
            set { _ArgumentCollection = value; }
        }

        private ArgumentList _AvailableArgumentCollection = new ArgumentList();

        public CommandLineParser ()
        {
        }
        public void AddAvailableArgument (Argument a)
        {
            // Keys must be unique, so the first Argument registered under a key is kept and later
            // ones are ignored.
            if (!this._AvailableArgumentCollection.ContainsKey (a.Key))
            {
                this._AvailableArgumentCollection.Add (a);
            }
        }
        public void Parse(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                Argument a = this.FindArgument (args[i]);
                if ((a != null) && a.RequireData)
                {
                    i++;
                    a.Data = args[i];
                }
            }
        }
        private Argument FindArgument(string arg)
        {
            Argument found = null;
            foreach (Argument argument in this._AvailableArgumentCollection.AllValues)
            {
                if (argument.Match(ref arg))
                {
                    // Match takes the token by ref and may change it for later candidates. One
                    // token may match several options, but throws once a data-requiring option
                    // matches after another has already matched.
                    if (argument.RequireData && (found != null))
                    {
                        throw new Exception("Usage error: at least two of the options may not be passed together.");
                    }
                    this._ArgumentCollection.Add(argument);
                    found = argument;
                }
            }
            return found;
        }
    }
}
