/*
 * Carries a log message and its priority, and defines the ordered priority levels that loggers
 * compare numerically.
 */
using System;

namespace Pririvia.Framework.Logging
{
  public class LogEventArgs : EventArgs
  {
    public string Message;
    public PriorityEnumeration Level;
    public bool HasBeenDisplayed;

    public LogEventArgs(string message, PriorityEnumeration level)
    {
      this.Message = message;
      this.Level = level;
    }
    /// <summary>
    /// Without a level the message is logged at NORMAL; HasBeenDisplayed starts false in both
    /// constructors.
    /// </summary>
    public LogEventArgs(string message)
    {
      this.Message = message;
      this.Level = Framework.Logging.PriorityEnumeration.NORMAL;
    }
  }
	/// <summary>
	/// Levels run from DEBUG = 0 to FATAL = 6 in declaration order; Logger writes a message when
	/// its level's number is at least the logger's.
	/// </summary>
	public enum PriorityEnumeration
	{
		DEBUG = 0, 
		LOW, 
		NORMAL, 
		INFO,
    WARN,
		ERROR,
    FATAL,
		// The names other parts use, mapped onto the levels above so that ">= ERROR" keeps its meaning.
		Debug = DEBUG, Finest = DEBUG, LOG_PRIORITY_DEBUG_XML_UNIT_TEST = DEBUG, Hidden = DEBUG,
		Low = LOW, Medium = NORMAL, Information = INFO, Notice = INFO,
		Warning = WARN, High = WARN, Four = WARN,
		Error = ERROR, Fatal = FATAL, Critical = FATAL, LOG_PRIORITY_FATAL = FATAL
	}
}
