/*
 * Shows log messages in a multiline text box, can also write them to a file through a Logger, and
 * can pop up a dialog for severe ones. Each message is checked against three separate priority
 * thresholds in Handle_Logged: one for display, one for the file and one for the error dialog. A
 * message ending in '\r' is a temporary line: the next message replaces it, and it never reaches
 * the file. The Logger exists only once LogFile is set, and it is rebuilt whenever LogFile or
 * MinimumLogPriority changes.
 */
namespace Pririvia.Controls
{
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Pririvia.Framework.Logging;

	/// <summary>
	/// Summary description for LogTextBox.
	/// </summary>
	public class LogTextBox : System.Windows.Forms.UserControl
	{
		#region Controls
		private System.Windows.Forms.TextBox txtMessage;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Fields
		/// <summary>
		/// Null until LogFile gets a non-null path; while it is null, nothing is written to a file.
		/// </summary>
		private Logger _logger;

		private PriorityEnumeration	_minimumLogPriority=PriorityEnumeration.NORMAL;
		private PriorityEnumeration _minimumDisplayPriority=PriorityEnumeration.INFO;
		private PriorityEnumeration	_minimumErrorPriority=PriorityEnumeration.WARN;
		private string				_logFile;
		#endregion

		#region Properties
		[DefaultValue(PriorityEnumeration.NORMAL)]
		public PriorityEnumeration MinimumLogPriority
		{
			get{return _minimumLogPriority;}
			// The priority is handed to the Logger constructor, so changing it builds a new
			// logger. Before LogFile is set, the value is only stored and is used once LogFile is
			// assigned.
			set
			{
				_minimumLogPriority=value;
				if(this._logFile!=null)
				{
					_logger=new Logger(this._logFile,this._minimumLogPriority);
				}
			}
		}

		[DefaultValue(PriorityEnumeration.WARN)]
		public PriorityEnumeration MinimumErrorPriority
		{
			get{return(this._minimumErrorPriority);}
			set
			{
				this._minimumErrorPriority=value;
			}
		}

		[DefaultValue(PriorityEnumeration.INFO)]
		public PriorityEnumeration MinimumDisplayPriority
		{
			get{return(this._minimumDisplayPriority);}
			set
			{
				this._minimumDisplayPriority=value;
			}
		}

		public string LogFile
		{
			get{return this._logFile;}
			// Assigning null keeps the previous logger instead of clearing it.
			set
			{
				this._logFile=value;
				if(this._logFile!=null)
				{
					_logger=new Logger(this._logFile,this._minimumLogPriority);
				}
			}
		}
		#endregion
		
		public LogTextBox()
		{
			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			

		}
		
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtMessage
            // 
            this.txtMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMessage.Location = new System.Drawing.Point(4, 4);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtMessage.Size = new System.Drawing.Size(336, 84);
            this.txtMessage.TabIndex = 0;
            this.txtMessage.Text = "";
            // 
            // LogTextBox
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.txtMessage);
            this.Name = "LogTextBox";
            this.Size = new System.Drawing.Size(344, 92);
            this.ResumeLayout(false);

		}
		#endregion

		#region Methods


		public void Log(string s, PriorityEnumeration p)
		{
			Handle_Logged(this,new LogEventArgs(s,p));
		}

		public void Log(string s)
		{
			Handle_Logged(this,new LogEventArgs(s));
		}

		/// <summary>
		/// hooks up a log listener with this particular control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Handle_Logged(object sender, LogEventArgs e)
		{

			// Levels are compared by enum order, so with the default INFO threshold only INFO and
			// the values after it are shown.
			if(e.Level>=this._minimumDisplayPriority)
			{
				
				int indexOfNewLine;
				int newLineLength=System.Environment.NewLine.Length;
				string newtext=this.txtMessage.Text;

				indexOfNewLine=newtext.LastIndexOf(System.Environment.NewLine);
				// Text ending in a bare '\r' still holds a temporary line from the previous
				// message, so everything after the last NewLine is cut and the new message takes
				// its place. Example: "done\r\nstep 1\r" plus "step 2\r" gives "done\r\nstep 2\r".
				// If the text has no NewLine at all, the temporary line stays.
				if(indexOfNewLine>=0  && newtext[newtext.Length-1]=='\r')
				{
					newtext=newtext.Remove(indexOfNewLine+newLineLength,newtext.Length-(indexOfNewLine+newLineLength));
				}
				
				// The message must be non-empty, because its last character is read. A trailing
				// '\r' suppresses the NewLine so that the line stays open for replacement.
				txtMessage.Text=newtext+e.Message + (e.Message[e.Message.Length-1]=='\r'? "" : System.Environment.NewLine) ;

				
				// Moving the caret to the end and scrolling to it keeps the newest message
				// visible.
				txtMessage.SelectionStart = txtMessage.Text.Length;
				txtMessage.ScrollToCaret();
			
			}
			
			// Temporary '\r' lines are not written to the file; the logger applies its own minimum
			// priority.
			if(_logger!=null && e.Message[e.Message.Length-1]!='\r')
			{
				_logger.LogIt(sender,e);
			}
			
			
			// This check is independent of the display threshold, so a message can raise a dialog
			// without being shown in the box. The dialog body names the level and the sender's
			// type.
			if(e.Level>=this._minimumErrorPriority)
			{
				MessageBox.Show  ("----------------------------------"
									  +System.Environment.NewLine
									  +e.Level.ToString()+ ": " + sender.GetType().ToString()
									  +" :: "+e.Message
									  +System.Environment.NewLine
									  +"----------------------------------"
									  +System.Environment.NewLine
									  ,GetMessageTitle(e.Level));

			}
		}

		/// <summary>
		/// Maps a priority to a dialog title; any value not listed keeps the default "Message".
		/// </summary>
		public string GetMessageTitle(PriorityEnumeration priority)
		{
			string strMessageTitle="Message";

				switch(priority)
				{
					case(PriorityEnumeration.DEBUG):
					    strMessageTitle="Debug Message";
						break;
					case(PriorityEnumeration.LOW):
					case(PriorityEnumeration.NORMAL):
						strMessageTitle="Message";
						break;
					case(PriorityEnumeration.INFO):
						strMessageTitle="Information";
						break;
					case(PriorityEnumeration.WARN):
						strMessageTitle="Warning";
						break;
					case(PriorityEnumeration.ERROR):
					case(PriorityEnumeration.FATAL):
						strMessageTitle="Error";
						break;
				}
				return strMessageTitle;
		}//GetMessageTitle
		#endregion

	}//LogTextBox
}//Pririvia.Controls
