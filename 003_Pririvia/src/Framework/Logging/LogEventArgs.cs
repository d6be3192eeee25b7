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
    public LogEventArgs(string message)
    {
      this.Message = message;
      this.Level = Framework.Logging.PriorityEnumeration.NORMAL;
    }
  }
	public enum PriorityEnumeration
	{
		DEBUG = 0, 
		LOW, 
		NORMAL, 
		INFO,
    WARN,
		ERROR,
    FATAL
	}
}
