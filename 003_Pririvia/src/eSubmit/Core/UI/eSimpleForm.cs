/*
 * A Windows Forms user control that hosts a single ePage, passes data, lock, unlock and
 * error-state calls to it, and re-raises the page's BoundValueChanging event. It can overlay a
 * translucent highlight label and scroll its parent to bring that label into view. Logging,
 * security checks and setting lookups are raised as events, and each handler is called one at a
 * time, on its own thread where it implements ISynchronizeInvoke. Answers come back through fields
 * the handlers set on the event args. HookUpHandler and UnhookHandler attach or detach other
 * IPririviaBase objects, so their events pass through this control's handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Pririvia.eSubmit.Core.Business;
using Pririvia.eSubmit.Core.Controller;
using Pririvia.Framework;
using Pririvia.Framework.Logging;
using Pririvia.Framework.Security;
using Pririvia.Framework.Settings;

namespace Pririvia.eSubmit.Core.UI
{
	public class eSimpleForm : System.Windows.Forms.UserControl, IFormView, IPririviaBase, ILog, ISecurity, ISetting
    {
        /// <summary>
        /// Stored apart from the control's own Size (885x738) and ePage1's Size (1024x700); setting
        /// it changes neither of them.
        /// </summary>
        private Size _FormSize = new Size(1024,700);
        public Size FormSize {
            get { return _FormSize; }
            set { _FormSize = value; }
        }
        /// <summary>
        /// One label is reused by every Highlight call, so only one area is highlighted at a time.
        /// </summary>
        private Label _Highlighter = new Label();
        /// <summary>
        /// Written by OnLogged for messages at ERROR level or above, so it keeps the most recent
        /// such message.
        /// </summary>
        protected string _ErrorMessage = "";
		public eSimpleForm() {
			InitializeComponent();
            
			//Highlight Control
			_Highlighter.BackColor = Color.FromArgb(50, 255, 255, 0);
		}

		#region Event Handling Methods

		public virtual void SetImage() {
		}
        public event EventHandler FocusChanged;
		public void SetData(eDataContext context, object newValue) {
			ePage1.SetData(context, newValue);
		}
		public void Lock(eDataContext context) {
			ePage1.Lock(context);
		}
		public void Unlock(eDataContext context) {
			ePage1.Unlock(context);
		}
		public virtual void SetErrorCondition(eDataContext context) {
			ePage1.SetErrorCondition(context);
		}
		protected void OnFocusChanged(object sender, EventArgs e) {
			if (FocusChanged != null) FocusChanged(sender, e);
		}
		/// <summary>
		/// The label is added to Controls only once, then brought in front of ePage1; the parent is
		/// scrolled only if it is a ScrollableControl.
		/// </summary>
		public virtual void Highlight(System.Drawing.Point p, System.Drawing.Size s) {
			_Highlighter.Location = p;
			_Highlighter.Size = s;
			if (!Controls.Contains(_Highlighter))
				Controls.Add(_Highlighter);
			_Highlighter.BringToFront();
			ScrollableControl parentAsControl = Parent as ScrollableControl;
			if (parentAsControl != null) parentAsControl.ScrollControlIntoView(_Highlighter);
		}
        public event DataChangingEventHandler BoundValueChanging;
        /// <summary>
        /// Passes on the original sender rather than this control, so listeners see which element
        /// raised the change.
        /// </summary>
        private void EPage1BoundValueChanging(object sender, DataChangingEventArgs args) {
			if (BoundValueChanging != null)
				BoundValueChanging(sender, args);
		}
		#endregion

		public string ErrorMessage {
			get { return _ErrorMessage; }
		}

		#region ILog Members

        public virtual void LogMethod(string methodName) {
			Log(methodName, PriorityEnumeration.DEBUG);
		}
		/// <summary>
		/// Every log call goes through OnLogged, so ErrorMessage is updated even when no one
		/// subscribes to logged.
		/// </summary>
		public virtual void Log(string message, PriorityEnumeration priority) {
			OnLogged(this, new LogEventArgs(message, priority));
		}
		#endregion
		#region ISecurity Members

		public virtual bool CheckSecurity(ISecurityToken token) {
			return CheckSecurity(token, "");
		}

        /// <summary>
        /// The result is whatever the handlers left in IsAuthorized; this method makes no decision
        /// itself.
        /// </summary>
        public virtual bool CheckSecurity(ISecurityToken token, string task)
        {
            SecurityCheckEventArgs e = new SecurityCheckEventArgs(token, task);
            OnSecurityCheck(this, e);
            return e.IsAuthorized;
        }

		/// <summary>
		/// Each handler is called separately and its exceptions are swallowed, so one failing
		/// handler does not stop the rest.
		/// </summary>
		protected virtual void OnLogged(object sender, LogEventArgs e) {
			if (e.Level >= PriorityEnumeration.ERROR)
				_ErrorMessage = e.Message;
			if(logged != null)
				foreach(LogEvent le in logged.GetInvocationList()) {
					ISynchronizeInvoke target = le.Target as ISynchronizeInvoke;
					try {
						// Invoke blocks until the target thread has run the handler, so callers
						// can read the results from e right after this returns.
						if(target != null && target.InvokeRequired) target.Invoke(le, new object[2] {sender, e}); 
						else le(sender, e);
					} catch { }
				}
		}
		protected virtual void OnSecurityCheck(object sender, SecurityCheckEventArgs e) {
			if(SecurityCheck != null)
				foreach(SecurityCheckEvent sce in SecurityCheck.GetInvocationList()) {
					ISynchronizeInvoke target = sce.Target as ISynchronizeInvoke;
					try {
						if(target != null && target.InvokeRequired) target.Invoke(sce, new object[2] {sender, e}); 
						else sce(sender, e);
					} catch { }
				}
		}
        protected virtual void OnSettingRequest(object sender, SettingEventArgs e) {
			if(SettingRequest != null)
				foreach(SettingRequestEvent sre in SettingRequest.GetInvocationList()) {
					ISynchronizeInvoke target = sre.Target as ISynchronizeInvoke;
					try {
						if(target != null && target.InvokeRequired) target.Invoke(sre, new object[2] {sender, e}); 
						else sre(sender, e);
					} catch { }
				}
		}
		#endregion

		#region ISetting Members

        /// <summary>
        /// The false flag marks a read; handlers are expected to fill e.Data. For example,
        /// RequestSetting("Key", "x") asks with group "" and section "".
        /// </summary>
        public virtual string RequestSetting(string group, string section, string key, string defaultValue)
        {
            SettingEventArgs e = new SettingEventArgs(false, group, section, key, defaultValue);
            OnSettingRequest(this, e);
            return e.Data;
        }
		public virtual string RequestSetting(string key, string defaultValue) {
			return RequestSetting("", "", key, defaultValue);
		}
		public virtual string RequestSetting(string section, string key, string defaultValue) {
			return RequestSetting("", section, key, defaultValue);
		}

        public virtual void UpdateSetting(string group, string section, string key, string newValue)
        {
            // The true flag marks a write, and the new value travels in the args.
            SettingEventArgs e = new SettingEventArgs(true, group, section, key, newValue);
            OnSettingRequest(this, e);
        }
		public virtual void UpdateSetting(string key, string newValue) {
			UpdateSetting("", "", key, newValue);
		}
		#endregion
		#region Base class methods
		/// <summary>
		/// Removal works because a new delegate to the same method on the same instance equals the
		/// one that was added.
		/// </summary>
		public virtual void UnhookHandler(IPririviaBase o) {
			if(o != null) {
				o.logged -= new LogEvent(OnLogged);
				o.SecurityCheck -= new SecurityCheckEvent(OnSecurityCheck);
                o.SettingRequest -= new SettingRequestEvent(OnSettingRequest);
			}
		}
		public IUser GetUser() {
			IUser userOut = null;
			// GET_USER is passed as the task, and the user is read back from whatever a handler
			// stored in e.User.
			SecurityCheckEventArgs e = new SecurityCheckEventArgs(MasterRing.GET_USER);
			OnSecurityCheck(this, e);
			userOut = e.User;
			return userOut;
		}
		public virtual void HookUpHandler(IPririviaBase o) {
			if(o != null) {
				// Removing first means a second call for the same object does not subscribe the
				// handlers twice.
				o.logged -= new LogEvent(OnLogged);
				o.SecurityCheck -= new SecurityCheckEvent(OnSecurityCheck);
                o.SettingRequest -= new SettingRequestEvent(OnSettingRequest);
				o.logged += new LogEvent(OnLogged);
				o.SecurityCheck += new SecurityCheckEvent(OnSecurityCheck);
                o.SettingRequest += new SettingRequestEvent(OnSettingRequest);
			}
		}

		#endregion

        #region ILog Members

        [Delegate]
        public event LogEvent logged;

        #endregion

        #region ISecurity Members

        [Delegate]
        public event SecurityCheckEvent SecurityCheck;

        #endregion

        #region ISetting Members


        [Delegate]
        public event SettingRequestEvent SettingRequest;

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components is checked for null because InitializeComponent does not assign it.
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#endregion

        private IContainer components;
        public ePage ePage1;
        /// <summary>
        /// The page is laid out with an 850x1100 paper size but shown at 1024x700, and its change
        /// event is wired here so the relay works from construction.
        /// </summary>
        private void InitializeComponent() {
            this.ePage1 = new ePage();
            this.SuspendLayout();
            // 
            // ePage1
            // 
            this.ePage1.Location = new System.Drawing.Point(0, 0);
            this.ePage1.Name = "ePage1";
            this.ePage1.PaperSize = new System.Drawing.Size(850, 1100);
            this.ePage1.Size = new System.Drawing.Size(1024, 700);
            this.ePage1.TabIndex = 0;
            this.ePage1.Text = "ePage 1";
            this.ePage1.BoundValueChanging += new Pririvia.eSubmit.Core.Business.DataChangingEventHandler(this.EPage1BoundValueChanging);
            // 
            // eSimpleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ePage1);
            this.Name = "eSimpleForm";
            this.Size = new System.Drawing.Size(885, 738);
            this.ResumeLayout(false);

        }
    }
}
