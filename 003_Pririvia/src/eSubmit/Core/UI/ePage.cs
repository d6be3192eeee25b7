using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Pririvia.eSubmit.Core.Controller;
using Pririvia.eSubmit.Core.Business;
using Pririvia.Framework;
using Pririvia.Framework.Security;
using Pririvia.Framework.Logging;
using Pririvia.Framework.Settings;

namespace Pririvia.eSubmit.Core.UI
{
    /// <summary>
    /// Summary description for ePage.
    /// </summary>
    public class ePage : ContainerControl, IFormView, IPririviaBase, ILog, ISecurity, ISetting
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ePage";
        }

        /// <summary>
        /// Paper size of the page; setting it also resizes the control.
        /// </summary>
        public Size PaperSize
        {
            get { return _PaperSize; }
            // Setting the control's Size here keeps control coordinates in paper units, which
            // DrawPage then scales to image pixels.
            set { _PaperSize = value; Size = value; }
        }
        /// <summary>
        /// Default paper size of the forms
        /// width: 850
        /// height: 1100
        /// </summary>
        private Size _PaperSize = new Size(850, 1100);

        public ePage()
        {
            InitializeComponent();

            // These three styles together double-buffer the page's painting and reduce flicker.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
        }

        protected string _ErrorMessage = "";

        /// <summary>
        /// New controls added to the collection need to be hooked into 
        /// the same chain of events that other controls are.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlAdded(ControlEventArgs e)
        {

            // Only IeControls are hooked. Their changes surface as this page's BoundValueChanging
            // with the child still as the sender.
            IeControl ctrl = e.Control as IeControl;
            if (ctrl != null)
            {
                ctrl.BoundValueChanging += new DataChangingEventHandler(HandleBoundValueChanging);
            }

            base.OnControlAdded(e);

        }

        #region IFormView
        /// <summary>
        /// Loops through the Page's controls and calls each one's SetData method
        /// in order to assign a xml section to each. If the eDataNode is locked,
        /// we disable all children.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="newValue"></param>
        public void SetData(eDataContext context, object newValue)
        {
            eDataNode node = newValue as eDataNode;
            bool lockNode = false;
            // The page disables its controls only for a locked node bound as the whole page (null
            // or empty context). A sub-context never disables them.
            if (node != null && node.IsLocked)
            {
                if (context == null || context.Count == 0)
                {
                    lockNode = true;
                }
            }
            foreach (Control ctrl in Controls)
            {
                IeControl ctrlBindable = ctrl as IeControl;
                if (ctrlBindable != null)
                {
                    ctrlBindable.SetData(context, newValue);
                }
                // Every control is disabled, including those that aren't IeControls, and SetData
                // never enables them again.
                if (lockNode)
                {
                    ctrl.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Loops through our contrls calling Lock Method passing in the
        /// dataContext to all children controls to process.
        /// </summary>
        /// <param name="context"></param>
        public void Lock(eDataContext context)
        {
            foreach (Control ctrl in Controls)
            {
                IeControl ctrlBindable = ctrl as IeControl;
                if (ctrlBindable != null)
                {
                    ctrlBindable.Lock(context);
                }
                // With a whole-page context, every control is disabled after its own Lock runs,
                // whatever that Lock did.
                if (context == null || context.Count == 0)
                {
                    ctrl.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Unlocks all controls on the page.  Using the passed context we
        /// instruct all IeControls to process those children and thus tell
        /// the node to unlock.
        /// </summary>
        /// <param name="context"></param>
        public void Unlock(eDataContext context)
        {
            foreach (Control ctrl in Controls)
            {
                IeControl ctrlBindable = ctrl as IeControl;
                if (ctrlBindable != null)
                {
                    ctrlBindable.Unlock(context);
                }
                else
                {
                    // IeControls decide their own enabled state in Unlock. Only the other controls
                    // are enabled here, and only for a whole-page context.
                    if (context == null || context.Count == 0)
                    {
                        ctrl.Enabled = true;
                    }
                }
            }
        }

        public void SetErrorCondition(eDataContext context)
        {
            foreach (Control ctrl in Controls)
            {
                IeControl ctrlBindable = ctrl as IeControl;
                if (ctrlBindable != null)
                {
                    ctrlBindable.SetErrorCondition(context);

                }
            }
        }
        #endregion //IFormView

        /// <summary>
        /// Controls which are removed from the control collection
        /// need to be detached from the event handler.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            IeControl ctrl = e.Control as IeControl;
            if (ctrl != null)
            {
                // A new delegate on the same method and target is equal to the one added, so this
                // removes it.
                ctrl.BoundValueChanging -= new DataChangingEventHandler(HandleBoundValueChanging);
            }
            base.OnControlRemoved(e);
        }

        /// <summary>
        /// Draws the page's controls onto a copy of the passed image and returns
        /// that bitmap.
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public Bitmap DrawPage(Image img)
        {
            // Control coordinates are in paper units. Example: a 2550 x 3300 image on the default
            // 850 x 1100 paper gives scales of 3.0 and 3.0.
            float xScale = ((float)img.Width) / ((float)PaperSize.Width);
            float yScale = ((float)img.Height) / ((float)PaperSize.Height);

            // The bitmap's resolution is set after drawing so the image
            // does not keep the screen's resolution (96 dpi).
            Bitmap outBitmap = new Bitmap(img,img.Size);
            Graphics g = Graphics.FromImage(outBitmap);

            DrawControl(g, 0, 0, xScale, yScale);
            outBitmap.SetResolution(300, 300);

            return outBitmap;
        }

        /// <summary>
        /// Walks the control's array and issues a DrawControl command to all the 
        /// IeControls within.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        private void DrawControl(Graphics image, int xOffset, int yOffset, float xScale, float yScale)
        {
            foreach (Control ctrl in Controls)
            {
                IeControl ctrlBindable = ctrl as IeControl;
                if (ctrlBindable != null)
                {
                    // Children get an offset of 0,0 and add their own Left and Top, as
                    // eBigCheckBox does.
                    ctrlBindable.DrawControl(image,0,0, xScale, yScale);
                }
            }
        }

        /// <summary>
        /// Handles forms and their controls letting events from control percolate
        /// upward through the heirarchy.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void HandleBoundValueChanging(object sender, DataChangingEventArgs e)
        {
            // With no subscribers the change is dropped, and nothing can veto it.
            if (BoundValueChanging != null)
            {
                BoundValueChanging(sender, e);
            }
        }

        #region IFormView Members

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
        }
        #endregion
        #region Pririvia.Framework imp. ILog, ISecurity, ISetting
        public virtual void LogMethod(string methodName)
        {
            Log(methodName, PriorityEnumeration.DEBUG);
        }

        public virtual void Log(string message, PriorityEnumeration priority)
        {
            OnLogged(this, new LogEventArgs(message, priority));
        }

        public virtual bool CheckSecurity(ISecurityToken token)
        {
            return CheckSecurity(token, "");
        }

        public virtual bool CheckSecurity(ISecurityToken token, string task)
        {
            SecurityCheckEventArgs args = new SecurityCheckEventArgs(token, task);
            OnSecurityCheck(this, args);
            return args.IsAuthorized;
        }

        /// <summary>
        /// This method raises the Log event.
        /// </summary>
        /// <param name="sender">"The new log arguements."</param>
        protected virtual void OnLogged(object sender, LogEventArgs e)
        {
            // Messages at ERROR level or above are kept first, so ErrorMessage is set even when no
            // one listens.
            if (e.Level >= PriorityEnumeration.ERROR)
                _ErrorMessage = e.Message;
            LogEvent logged = this.logged;
            if (logged != null)
            {
                // Each handler is called separately. One marshalled to its own UI thread runs
                // synchronously there, and an exception in one does not stop the rest.
                foreach (LogEvent target in logged.GetInvocationList())
                {
                    ISynchronizeInvoke syncInvoke = target.Target as ISynchronizeInvoke;

                    try
                    {
                        if (syncInvoke == null || !syncInvoke.InvokeRequired)
                            target(sender, e);
                        else
                            syncInvoke.Invoke(target, new object[] { sender, e });
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// This method raises the SecurityCheck event.
        /// </summary>
        /// <param name="sender">The new security check arguments.</param>
        protected virtual void OnSecurityCheck(object sender, SecurityCheckEventArgs e)
        {
            // A handler that marks the args authorized is not undone by a later one's exception,
            // since each call is wrapped on its own.
            SecurityCheckEvent securityCheck = this.SecurityCheck;
            if (securityCheck != null)
            {
                foreach (SecurityCheckEvent target in securityCheck.GetInvocationList())
                {
                    ISynchronizeInvoke syncInvoke = target.Target as ISynchronizeInvoke;

                    try
                    {
                        if (syncInvoke == null || !syncInvoke.InvokeRequired)
                            target(sender, e);
                        else
                            syncInvoke.Invoke(target, new object[] { sender, e });
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// This method raises the RequestSetting event.
        /// </summary>
        /// <param name="sender">The new request event arguments.</param>
        protected virtual void OnSettingRequest(object sender, SettingEventArgs e)
        {
            SettingRequestEvent settingRequest = this.SettingRequest;
            if (settingRequest != null)
            {
                foreach (SettingRequestEvent target in settingRequest.GetInvocationList())
                {
                    ISynchronizeInvoke syncInvoke = target.Target as ISynchronizeInvoke;

                    try
                    {
                        if (syncInvoke == null || !syncInvoke.InvokeRequired)
                            target(sender, e);
                        else
                            syncInvoke.Invoke(target, new object[] { sender, e });
                    }
                    catch
                    {
                    }
                }
            }
        }

        public virtual string RequestSetting(string group, string section, string key, string defaultValue)
        {
            // The answer comes back only through args.Data, so what is returned depends on the
            // host's handler.
            SettingEventArgs args = new SettingEventArgs(false, group, section, key, defaultValue);
            OnSettingRequest(this, args);
            return args.Data;
        }
        // resolves to RequestSetting(string group, string section, string key, string defaultValue);
        public virtual string RequestSetting(string key, string defaultValue)
        {
            // Empty group and section are sent as "", never null.
            return RequestSetting("", "", key, defaultValue);
        }
        // resolves to RequestSetting(string group, string section, string key, string defaultValue);
        public virtual string RequestSetting(string section, string key, string defaultValue)
        {
            return RequestSetting("", section, key, defaultValue);
        }

        public virtual void UpdateSetting(string group, string section, string key, string newValue)
        {
            SettingEventArgs args = new SettingEventArgs(true, group, section, key, newValue);
            OnSettingRequest(this, args);
        }
        // resolves to UpdateSetting(string group, string section, string key, string newValue);
        public virtual void UpdateSetting(string key, string newValue)
        {
            UpdateSetting("", "", key, newValue);
        }


        public virtual void UnhookHandler(IPririviaBase o)
        {
            if (o != null)
            {
                // This unsubscribes the same methods HookUpHandler subscribes.
                o.logged -= new LogEvent(OnLogged);
                o.SecurityCheck -= new SecurityCheckEvent(OnSecurityCheck);
                o.SettingRequest -= new SettingRequestEvent(OnSettingRequest);
            }
        }

        public IUser GetUser()
        {
            IUser user = null;
            // The user is fetched through the SecurityCheck event with a GET_USER request; the
            // host fills in args.User.
            SecurityCheckEventArgs args = new SecurityCheckEventArgs(MasterRing.GET_USER);
            OnSecurityCheck(this, args);
            user = args.User;
            return user;
        }

        public virtual void HookUpHandler(IPririviaBase o)
        {
            if (o != null)
            {
                // Removing before adding makes repeated hook-ups attach each handler only once.
                o.logged -= new LogEvent(OnLogged);
                o.SecurityCheck -= new SecurityCheckEvent(OnSecurityCheck);
                o.SettingRequest -= new SettingRequestEvent(OnSettingRequest);
                o.logged += new LogEvent(OnLogged);
                o.SecurityCheck += new SecurityCheckEvent(OnSecurityCheck);
                o.SettingRequest += new SettingRequestEvent(OnSettingRequest);
            }
        }

        [Pririvia.Framework.Delegate]
        public event LogEvent logged;
        [Pririvia.Framework.Delegate]
        public event SecurityCheckEvent SecurityCheck;
        [Pririvia.Framework.Delegate]
        public event SettingRequestEvent SettingRequest;
        #endregion
        #region IFormView Members

        public event DataChangingEventHandler BoundValueChanging;

        #endregion
    }
}
