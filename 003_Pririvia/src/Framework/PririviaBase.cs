/*
 * Gives every derived object three events (logging, security checks and setting requests) and the
 * methods that raise them. An object asks for log output, authorization, its user or a setting by
 * raising an event and reading the answer back from the event args. HookUpHandler subscribes this
 * object's raise methods to another object's events, so a child's request is re-raised by its
 * parent and climbs a chain of objects until some subscriber answers it. Subscriptions change
 * through a lock-free compare-and-swap loop. Raising walks a snapshot of the invocation list,
 * marshals onto a handler's thread when its target requires it, and swallows handler exceptions.
 */
namespace Pririvia.Framework
{
	#region Namespace Inherited References
	using Pririvia.Framework.Logging;
	using Pririvia.Framework.Security;
	using Pririvia.Framework.Settings;
	using System;
	using System.ComponentModel;
	#endregion

	/// <summary>
	/// This is the common base that all business objects are built off of.
	/// Also the default implementation that shows how to handle the interfaces.
	/// </summary>
	[Serializable()]
	public class PririviaBase : IPririviaBase
	{
		#region Single-Cast Events
		//Create the thread-safe delegates for the logging framework.
		private LogEvent _LogEvent;
		[Delegate]
		public event LogEvent logged
		{
			// Lock-free add: the new handler is combined with a snapshot of the field and stored
			// only if the field still holds that snapshot. If another thread changed it meanwhile,
			// CompareExchange returns the other value and the loop retries with the fresh one.
			add
			{
				LogEvent prevHandler;
				LogEvent newHandler;
				do
				{
					prevHandler = this._LogEvent;
					newHandler = (LogEvent)Delegate.Combine(prevHandler, value);
				}
				while ((object)System.Threading.Interlocked.CompareExchange(ref this._LogEvent, newHandler, prevHandler) != (object)prevHandler);
			}
			// The same retry loop handles removal. Delegate.Remove drops the last matching entry
			// and leaves the list unchanged if the handler is absent.
			remove
			{
				LogEvent prevHandler;
				LogEvent newHandler;
				do
				{
					prevHandler = this._LogEvent;
					newHandler = (LogEvent)Delegate.Remove(prevHandler, value);
				}
				while ((object)System.Threading.Interlocked.CompareExchange(ref this._LogEvent, newHandler, prevHandler) != (object)prevHandler);
			}
		}

		//Create the thread-safe delegates for the security framework.
		private SecurityCheckEvent _SecurityCheck;
		[Delegate]
		public event SecurityCheckEvent SecurityCheck
		{
			// Uses the same compare-and-swap pattern as the logged event, applied to the security
			// delegate.
			add
			{
				SecurityCheckEvent prevHandler;
				SecurityCheckEvent newHandler;
				do
				{
					prevHandler = this._SecurityCheck;
					newHandler = (SecurityCheckEvent)Delegate.Combine(prevHandler, value);
				}
				while ((object)System.Threading.Interlocked.CompareExchange(ref _SecurityCheck, newHandler, prevHandler) != (object)prevHandler);
			}
			remove
			{
				SecurityCheckEvent prevHandler;
				SecurityCheckEvent newHandler;
				do
				{
					prevHandler = this._SecurityCheck;
					newHandler = (SecurityCheckEvent)Delegate.Remove(prevHandler, value);
				}
				while ((object)System.Threading.Interlocked.CompareExchange(ref _SecurityCheck, newHandler, prevHandler) != (object)prevHandler);
			}
		}

		//Create the thread-safe delegates for the settings/properties framework.
		private SettingRequestEvent _SettingRequest;
		[Delegate]
		public event SettingRequestEvent SettingRequest
		{
			add
			{
				SettingRequestEvent prevHandler;
				SettingRequestEvent newHandler;
				do
				{
					prevHandler = this._SettingRequest;
					newHandler = (SettingRequestEvent)Delegate.Combine(prevHandler, value);
				}
				while ((object)System.Threading.Interlocked.CompareExchange(ref _SettingRequest, newHandler, prevHandler) != (object)prevHandler);
			}
			remove
			{
				SettingRequestEvent prevHandler;
				SettingRequestEvent newHandler;
				do
				{
					prevHandler = this._SettingRequest;
					newHandler = (SettingRequestEvent)Delegate.Remove(prevHandler, value);
				}
				while ((object)System.Threading.Interlocked.CompareExchange(ref _SettingRequest, newHandler, prevHandler) != (object)prevHandler);
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Stays empty until OnLogged sees an entry at ERROR or above, and is updated whether or
		/// not anyone subscribes to logged.
		/// </summary>
		protected String _ErrorMessage = "";
		public String ErrorMessage
		{
			get { return _ErrorMessage; }
		}
		#endregion

		#region General/Logging/Security/Settings Methods
		/// <summary>
		/// Records a method name at DEBUG priority.
		/// </summary>
		public virtual void LogMethod(string methodName)
		{
			Log(methodName, PriorityEnumeration.DEBUG);
		}
		/// <summary>
		/// Goes through OnLogged, so an override there sees every message logged through this
		/// object.
		/// </summary>
		public virtual void Log(string message, PriorityEnumeration priority)
		{
			OnLogged(this, new LogEventArgs(message, priority));
		}

		public virtual bool CheckSecurity(ISecurityToken token)
		{
			return this.CheckSecurity(token, "");
		}
		/// <summary>
		/// The answer comes from whatever handlers set on the args. The local false start is
		/// replaced by args.IsAuthorized, so with no subscribers the result is the args' own
		/// initial value.
		/// </summary>
		public virtual bool CheckSecurity(ISecurityToken token, string task)
		{
			bool isAuthorized = false;

			SecurityCheckEventArgs args = new SecurityCheckEventArgs(token, task);
			OnSecurityCheck(this, args);
			isAuthorized = args.IsAuthorized;

			return isAuthorized;
		}

		/// <summary>
		/// This method handles the logging of messages up the Pririvia framework.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The data sent via the event.</param>
		protected virtual void OnLogged(object sender, LogEventArgs e)
		{
			//Keep the latest error message for the ErrorMessage property.
			if (e.Level >= PriorityEnumeration.ERROR)
			{
				_ErrorMessage = e.Message;
			}

			if (_LogEvent != null)
			{
				// Handlers are called from a local snapshot, so handlers added or removed during
				// the loop do not affect this raise.
				LogEvent LogEventCopy = _LogEvent;
				foreach (LogEvent handler in LogEventCopy.GetInvocationList())
				{
					// If the subscriber is an ISynchronizeInvoke, such as a Windows Forms control,
					// and the call comes from another thread, Invoke runs the handler on the
					// owner's thread and blocks until it returns.
					ISynchronizeInvoke syncInvoke = handler.Target as ISynchronizeInvoke;
					// Each handler is called separately, so one that throws does not stop the
					// rest; any changes it made to the args before throwing remain.
					try
					{
						if ((syncInvoke != null) && syncInvoke.InvokeRequired)
						{
							syncInvoke.Invoke(handler, new Object[] { sender, e });
						}
						else
						{
							handler(sender, e);
						}
					}
					catch
					{ } // ignore any exceptions thrown by calling back into our subscriber
				}
			}
		}

		/// <summary>
		/// Uses the same snapshot, marshalling and exception handling as OnLogged. Handlers answer
		/// by setting fields on the one args object they all share.
		/// </summary>
		protected virtual void OnSecurityCheck(object sender, SecurityCheckEventArgs e)
		{
			if (_SecurityCheck != null)
			{
				SecurityCheckEvent SecurityCheckEventCopy = _SecurityCheck;
				foreach (SecurityCheckEvent handler in SecurityCheckEventCopy.GetInvocationList())
				{
					ISynchronizeInvoke syncInvoke = handler.Target as ISynchronizeInvoke;
					try
					{
						if ((syncInvoke != null) && syncInvoke.InvokeRequired)
						{
							syncInvoke.Invoke(handler, new Object[] { sender, e });
						}
						else
						{
							handler(sender, e);
						}
					}
					catch
					{ } // ignore any exceptions thrown by calling back into our subscriber
				}
			}
		}
		/// <summary>
		/// Raises the request up the chain. The same args object passes through every handler, so a
		/// later handler sees, and can overwrite, what an earlier one stored.
		/// </summary>
		protected virtual void OnSettingRequest(object sender, SettingEventArgs e)
		{
			if (_SettingRequest != null)
			{
				SettingRequestEvent SettingRequestEventCopy = _SettingRequest;
				foreach (SettingRequestEvent handler in SettingRequestEventCopy.GetInvocationList())
				{
					ISynchronizeInvoke syncInvoke = handler.Target as ISynchronizeInvoke;
					try
					{
						if ((syncInvoke != null) && syncInvoke.InvokeRequired)
						{
							syncInvoke.Invoke(handler, new Object[] { sender, e });
						}
						else
						{
							handler(sender, e);
						}
					}
					catch
					{ } // ignore any exceptions thrown by calling back into our subscriber
				}
			}
		}
		public virtual String RequestSetting(String group, String section,
		   String key, String defaultValue)
		{
			// The first argument is false here and true in UpdateSetting; besides the value, that
			// flag is the only difference between a read and a write request. The default travels
			// in the args for a handler to use.
			SettingEventArgs args = new SettingEventArgs(false, group, section, key, defaultValue);
			OnSettingRequest(this, args);

			return args.Data;
		}
		/// <summary>
		/// These overloads pass empty strings for the group and section they omit.
		/// </summary>
		public virtual String RequestSetting(String key, String defaultValue)
		{
			return RequestSetting("", "", key, defaultValue);
		}
		public virtual String RequestSetting(String section, String key, String defaultValue)
		{
			return RequestSetting("", section, key, defaultValue);
		}
		public virtual void UpdateSetting(String group, String section,
			String key, String newValue)
		{
			SettingEventArgs args = new SettingEventArgs(true, group, section, key, newValue);
			OnSettingRequest(this, args);
		}
		public virtual void UpdateSetting(String key, String newValue)
		{
			UpdateSetting("", "", key, newValue);
		}
		/// <summary>
		/// Removal works because a new delegate for the same method and target compares equal to
		/// the one added in HookUpHandler.
		/// </summary>
		public virtual void UnhookHandler(IPririviaBase o)
		{
			if (o != null)
			{
				o.logged -= new LogEvent(OnLogged);
				o.SecurityCheck -= new SecurityCheckEvent(OnSecurityCheck);
				o.SettingRequest -= new SettingRequestEvent(OnSettingRequest);
			}
		}
		#endregion

		public IUser GetUser() 
		{
			IUser user = null;
			// The user is requested by raising a security check whose task is MasterRing.GET_USER;
			// the result is whatever a handler puts in args.User.
			SecurityCheckEventArgs args = new SecurityCheckEventArgs(MasterRing.GET_USER);
			OnSecurityCheck(this, args);
			user = args.User;
			return user;
		}

		/// <summary>
		/// After the removal, the child's events feed this object's On methods, which re-raise
		/// through this object's own subscribers, so requests climb the chain of hooked objects.
		/// </summary>
		public virtual void HookUpHandler(IPririviaBase o)
		{
			//This removes the handler so as to not double up when adding.
			if (o != null)
			{
				o.logged -= new LogEvent(OnLogged);
				o.SecurityCheck -= new SecurityCheckEvent(OnSecurityCheck);
				o.SettingRequest -= new SettingRequestEvent(OnSettingRequest);

				o.logged += new LogEvent(OnLogged);
				o.SecurityCheck += new SecurityCheckEvent(OnSecurityCheck);
				o.SettingRequest += new SettingRequestEvent(OnSettingRequest);
			}
		}
	}
}
