/*
 * Hosts a multi-page form as a tab control whose tabs each hold an ePage drawn over one frame of a
 * multi-frame image, by default Images/<Name>.tif. SetImage gives the i-th tab's ePage the i-th
 * frame as its background, and DrawAll renders the ePages collected by PageAdded against the same
 * frame order. Data-binding calls pass straight to the tab control, and its value-changing event
 * is raised again from here. Log, security and setting requests are raised as events that the host
 * handles, and HookUpHandler routes another IPririviaBase's requests through this control.
 */
namespace Pririvia.eSubmit.Core.UI
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	using Pririvia.eSubmit.Core.Business;
	using Pririvia.eSubmit.Core.Controller;

	using Pririvia.Framework;
	using Pririvia.Framework.Logging;
	using Pririvia.Framework.Security;
	using Pririvia.Framework.Settings;

	public class eForm : System.Windows.Forms.UserControl, IFormView, IPririviaBase, ILog, ISecurity, ISetting
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public Pririvia.eSubmit.Core.UI.ePage ePage1;
		public Pririvia.eSubmit.Core.UI.eTabPage eTabPage1;
		public Pririvia.eSubmit.Core.UI.eTabControl eTabControl1;

		public eForm()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();

			// Both styles together make painting go through an off-screen buffer, so the
			// translucent highlighter does not flicker over the page image.
			this.SetStyle (ControlStyles.DoubleBuffer, true);
			this.SetStyle (ControlStyles.AllPaintingInWmPaint, true);

			// An alpha of 50 out of 255 leaves the field under the highlight readable.
			this._Highlighter.BackColor = Color.FromArgb (50, 255, 255, 0);
			this.AutoScroll = true;
		}

		private string _ImageFile="";

		[System.ComponentModel.Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string ImageFile 
		{
			// At run time, setting the path does not reload the image, so SetImage must be called
			// afterwards. In the designer the change shows at once.
			set 
			{
				this._ImageFile = value;
				if (this.DesignMode)
				{
					this.SetImage();
				}
			}
			get
			{
				return this._ImageFile;
			}
		}

		protected ArrayList Pages = new ArrayList();

		/// <summary>
		/// Each frame is scaled to this size in SetImage, whatever the image's own resolution.
		/// </summary>
		private System.Drawing.Size _FormSize = new Size (850, 1100);

		public System.Drawing.Size FormSize
		{
			get
			{
				return this._FormSize;
			}
			set
			{
				this._FormSize = value;
			}
		}

		public virtual void SetImage()
		{
			string imageFile = _ImageFile;

			// An empty path falls back to Images/<Name>.tif, relative to the working directory. A
			// missing file leaves the pages unchanged without an error.
			if (string.IsNullOrEmpty(imageFile)) 
			{
				imageFile = System.IO.Path.Combine("Images", Name + ".tif");
			}

			if (System.IO.File.Exists(imageFile))
			{
				Image image = Image.FromFile (imageFile);
				int frameCount = image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);

				int i = 0;
				foreach (Pririvia.eSubmit.Core.UI.eTabPage page in this.eTabControl1.TabPages)
				{
					// Pages beyond the last frame keep their old background. For example, 4 tabs
					// and a 2-frame file update only tabs 1 and 2.
					if (i >= frameCount)
					{
						break;
					}

					image.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, i);

					// Only the first control on a tab is used, and only when it is an ePage.
					ePage o = page.Controls.Count > 0 ? page.Controls[0] as ePage : null;

					if (o != null) 
					{
						o.PaperSize = this._FormSize;
						// GetThumbnailImage makes a separate bitmap of the active frame, so the
						// source image can be disposed below while pages keep their backgrounds.
						o.BackgroundImage = image.GetThumbnailImage(_FormSize.Width, _FormSize.Height, new Image.GetThumbnailImageAbort(ThumbnailAbort), IntPtr.Zero);
					}
					i++;
				}
				image.Dispose();
			}
		}
		
		/// <summary>
		/// The abort callback is required by GetThumbnailImage. Returning false means scaling is
		/// never cancelled.
		/// </summary>
		private bool ThumbnailAbort()
		{
			return false;
		}

		#region Data Bound Implementation

		public event Pririvia.eSubmit.Core.Business.DataChangingEventHandler BoundValueChanging;

		public event EventHandler FocusChanged;

		public void SetData(Pririvia.eSubmit.Core.Business.eDataContext context, object newValue)
		{
			this.eTabControl1.SetData (context, newValue);
		}
		public void Lock (Pririvia.eSubmit.Core.Business.eDataContext context)
		{
			this.eTabControl1.Lock (context);
		}
		public void Unlock (Pririvia.eSubmit.Core.Business.eDataContext context)
		{
			this.eTabControl1.Unlock (context);
		}
		public virtual void SetErrorCondition (Pririvia.eSubmit.Core.Business.eDataContext context)
		{
			this.eTabControl1.SetErrorCondition (context);
		}

		#endregion

		private System.Drawing.Image GetImage (int page)
		{
			// Unlike SetImage, this does not check that the file exists and does not catch errors,
			// so a missing file throws here.
			string imageFile = string.IsNullOrEmpty(_ImageFile) ? System.IO.Path.Combine("Images", Name + ".tif") : _ImageFile;
			Image image = Image.FromFile (imageFile);
			image.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, page);
			return image;
		}

		/// <summary>
		/// Keys start at 1 while frames start at 0. For example, with three collected pages, keys
		/// 1, 2 and 3 are drawn over frames 0, 1 and 2, and SortedList keeps them in key order.
		/// </summary>
		public SortedList DrawAll ()
		{
			SortedList list = new SortedList();
			int i = 0;
			foreach (Pririvia.eSubmit.Core.UI.ePage page in this.Pages)
			{
				i++;
				// A fresh image is opened for each page and disposed once DrawPage returns.
				using (Image image = this.GetImage (i - 1))
				{
					list.Add (i, page.DrawPage (image));
				}
			}
			return list;
		}
		protected void OnFocusChanged(object sender, System.EventArgs e)
		{
			if (this.FocusChanged != null)
			{
				this.FocusChanged (sender, e);
			}
		}

		private Label _Highlighter = new Label ();

		/// <summary>
		/// One shared label is reused for every highlight, so a new call moves the old highlight
		/// rather than adding another.
		/// </summary>
		public virtual void Highlight (Point p, Size s)
		{
			this._Highlighter.Location = p;
			this._Highlighter.Size = s;

			// The label is added only once, and BringToFront keeps it above the pages.
			if (!this.Controls.Contains (this._Highlighter)) 
			{
				this.Controls.Add (this._Highlighter);
			}
			this._Highlighter.BringToFront ();

			// The parent, not this control, is asked to scroll, so the highlight becomes visible
			// when the form sits inside a scrolling container.
			ScrollableControl sc = this.Parent as ScrollableControl;
			if (sc != null)
			{
				sc.ScrollControlIntoView (this._Highlighter);
			}
		}


		private void ETabControl1BoundValueChanging(object sender, Pririvia.eSubmit.Core.Business.DataChangingEventArgs args)
		{
			if (this.BoundValueChanging != null)
				this.BoundValueChanging (sender, args);
		}

		#region Descartes stuffs

		protected string _ErrorMessage="";

		public string ErrorMessage 
		{
			get
			{
				return this._ErrorMessage;
			}
		}

		public virtual void LogMethod (string methodName)
		{
			Log (methodName, PriorityEnumeration.DEBUG);
		}

		public virtual void Log(string message, PriorityEnumeration priority)
		{
			OnLogged (this, new LogEventArgs (message, priority));
		}

		public virtual bool CheckSecurity (ISecurityToken token)
		{
			return CheckSecurity (token, "");
		}

		public virtual bool CheckSecurity (ISecurityToken token, string task)
		{
			// The answer is whatever the event handlers leave in IsAuthorized. No subscribers
			// means the default value of the event args.
			SecurityCheckEventArgs e = new SecurityCheckEventArgs (token, task);
			OnSecurityCheck (this, e);
			return e.IsAuthorized;
		}

		protected virtual void OnLogged(object sender, LogEventArgs e)
		{
			// Messages at ERROR level or above are kept so the host can read the latest failure
			// through ErrorMessage.
			if (e.Level >= PriorityEnumeration.ERROR)
			{
				this._ErrorMessage = e.Message;
			}

			// Taking a copy of the event first keeps the list fixed if a handler unsubscribes
			// during the loop.
			LogEvent logged = this.logged;
			if (logged != null)
			{
				// Each handler is called on its own target's thread when that target needs
				// marshalling. Exceptions are swallowed, so one failing handler does not stop the
				// rest.
				foreach (LogEvent ep in logged.GetInvocationList())
				{
					ISynchronizeInvoke target = ep.Target as ISynchronizeInvoke;
					try
					{
						if ((target != null) && target.InvokeRequired)
						{
							target.Invoke (ep, new object[] { sender, e });
						}
						else
						{
							ep (sender, e);
						}
					}
					catch
					{
					}
				}
			}
		}

		protected virtual void OnSecurityCheck(object sender, SecurityCheckEventArgs e)
		{
			// This uses the same per-handler marshalling and exception swallowing as OnLogged.
			SecurityCheckEvent SecurityCheck = this.SecurityCheck;
			if (SecurityCheck != null)
			{
				foreach (SecurityCheckEvent ep in SecurityCheck.GetInvocationList())
				{
					ISynchronizeInvoke target = ep.Target as ISynchronizeInvoke;
					try
					{
						if ((target != null) && target.InvokeRequired)
						{
							target.Invoke (ep, new object[] { sender, e });
						}
						else
						{
							ep (sender, e);
						}
					}
					catch
					{ }
				}
			}
		}

		protected virtual void OnSettingRequest(object sender, SettingEventArgs e)
		{
			// This uses the same per-handler marshalling and exception swallowing as OnLogged.
			SettingRequestEvent SettingRequest = this.SettingRequest;
			if (SettingRequest != null)
			{
				foreach (SettingRequestEvent ep in SettingRequest.GetInvocationList())
				{
					ISynchronizeInvoke target = ep.Target as ISynchronizeInvoke;
					try
					{
						if ((target != null) && target.InvokeRequired)
						{
							target.Invoke (ep, new object[] { sender, e });
						}
						else
						{
							ep (sender, e);
						}
					}
					catch
					{ }
				}
			}
		}

		public virtual string RequestSetting(string group, string section, string key, string defaultValue)
		{
			// The first argument, false, marks this as a read. The result is whatever Data the
			// handlers leave in the event args.
			SettingEventArgs e = new SettingEventArgs(false, group, section, key, defaultValue);
			this.OnSettingRequest(this, e);
			return e.Data;
		}

		public virtual string RequestSetting(string key, string defaultValue)
		{
			return this.RequestSetting("", "", key, defaultValue);
		}

		public virtual string RequestSetting(string section, string key, string defaultValue)
		{
			return this.RequestSetting ("", section, key, defaultValue);
		}

		public virtual void UpdateSetting(string group, string section, string key, string newValue)
		{
			// The first argument, true, marks this as a write. Nothing is returned, and with no
			// subscribers the update is dropped.
			SettingEventArgs e = new SettingEventArgs(true, group, section, key, newValue);
			this.OnSettingRequest(this, e);
		}

		public virtual void UpdateSetting(string key, string newValue)
		{
			this.UpdateSetting("", "", key, newValue);
		}

		public virtual void UnhookHandler(IPririviaBase o)
		{
			if (o != null)
			{
				o.logged -= new LogEvent (this.OnLogged);
				o.SecurityCheck -= new SecurityCheckEvent(this.OnSecurityCheck);
				o.SettingRequest -= new SettingRequestEvent(this.OnSettingRequest);
			}
		}

		public IUser GetUser()
		{
			IUser u = null;
			// This is a security check with the GET_USER task, and the user is read back from what
			// handlers put in the args.
			SecurityCheckEventArgs e = new Pririvia.Framework.Security.SecurityCheckEventArgs(MasterRing.GET_USER);
			this.OnSecurityCheck(this, e);
			u = e.User;
			return u;
		}

		public virtual void HookUpHandler(IPririviaBase o)
		{
			if (o != null)
			{
				// Removing the handlers before adding them makes repeated hook-ups harmless.
				// Without this, each log, security or setting event would reach this control once
				// per call.
				o.logged -= new LogEvent (this.OnLogged);
				o.SecurityCheck -= new SecurityCheckEvent(this.OnSecurityCheck);
				o.SettingRequest -= new SettingRequestEvent(this.OnSettingRequest);

				o.logged += new LogEvent (this.OnLogged);
				o.SecurityCheck += new SecurityCheckEvent(this.OnSecurityCheck);
				o.SettingRequest += new SettingRequestEvent(this.OnSettingRequest);
			}
		}

		#region logged event :: LogEvent
		[Pririvia.Framework.Delegate]
		public event LogEvent logged;
		#endregion
		#region SecurityCheck event :: SecurityCheckEvent
		[Pririvia.Framework.Delegate]
		public event SecurityCheckEvent SecurityCheck;
		#endregion
		#region SettingRequest event :: SettingRequestEvent
		[Pririvia.Framework.Delegate]
		public event SettingRequestEvent SettingRequest;
		#endregion

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.eTabControl1 = new Pririvia.eSubmit.Core.UI.eTabControl();
			this.eTabPage1 = new Pririvia.eSubmit.Core.UI.eTabPage();
			this.ePage1 = new Pririvia.eSubmit.Core.UI.ePage();
			this.eTabControl1.SuspendLayout();
			this.eTabPage1.SuspendLayout();
			this.SuspendLayout();
			// 
			// eTabControl1
			// 
			this.eTabControl1.Alignment = System.Windows.Forms.TabAlignment.Right;
			this.eTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.eTabControl1.Controls.Add(this.eTabPage1);
			this.eTabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			this.eTabControl1.Location = new System.Drawing.Point(3, 3);
			this.eTabControl1.Multiline = true;
			this.eTabControl1.Name = "eTabControl1";
			this.eTabControl1.SelectedIndex = 0;
			this.eTabControl1.Size = new System.Drawing.Size(879, 732);
			this.eTabControl1.TabIndex = 0;
			this.eTabControl1.BoundValueChanging += new Pririvia.eSubmit.Core.Business.DataChangingEventHandler(this.ETabControl1BoundValueChanging);
			this.eTabControl1.PageAdded += new System.Windows.Forms.ControlEventHandler(this.ETabControl1PageAdded);
			// 
			// eTabPage1
			// 
			this.eTabPage1.AllowDrop = true;
			this.eTabPage1.AutoScroll = true;
			this.eTabPage1.Controls.Add(this.ePage1);
			this.eTabPage1.Location = new System.Drawing.Point(4, 4);
			this.eTabPage1.Name = "eTabPage1";
			this.eTabPage1.Size = new System.Drawing.Size(852, 724);
			this.eTabPage1.TabIndex = 0;
			this.eTabPage1.Text = "Page 1";
			// 
			// ePage1
			// 
			this.ePage1.Location = new System.Drawing.Point(0, 0);
			this.ePage1.Name = "ePage1";
			this.ePage1.PaperSize = new System.Drawing.Size(850, 1100);
			this.ePage1.Size = new System.Drawing.Size(850, 1100);
			this.ePage1.TabIndex = 0;
			this.ePage1.Text = "ePage 1";
			// 
			// eForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.eTabControl1);
			this.Name = "eForm";
			this.Size = new System.Drawing.Size(885, 738);
			this.eTabControl1.ResumeLayout(false);
			this.eTabPage1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		private void ETabControl1PageAdded(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			// Only ePage controls are collected. The order in which they are added decides which
			// frame each one gets in DrawAll.
			if (e.Control is ePage) 
			{
				Pages.Add (e.Control);
			}
		}
	}
}
