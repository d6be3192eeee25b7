/*
 * Connects a form view, a data model and a rule container through event subscriptions. Edits in
 * the view go to the model. The model asks the rules before a change and tells the view after it.
 * Rules read and write model data and request locks through the controller. Inline rule failures
 * are passed on through the RuleFailure event; other failures mark the view and clear IsValid.
 * UnHook removes the subscriptions the constructor made.
 */
namespace Pririvia.eSubmit.Core.Controller
{
   using System;
   using System.Xml;
   using System.IO;
   using System.Text;
   using System.Collections.Generic;
   using Pririvia.eSubmit.Core.Business;
   using Pririvia.Framework;

   public class eFormController:PririviaBase
	{
	   private IFormView _View;
	   private IFormModel _Model;
	   private IRuleContainer _Rules;	
		private bool _IsValid=true;

		#region Properties
        public IFormView View
        {
			get{return(_View);} 
		}
	   
        public IFormModel Model
        {
			get{return(_Model);} 
		}
	   
        public IRuleContainer Rules
        {
			get{return(_Rules);} 
		}
	   
        public bool IsValid
        {
			get{return(_IsValid);}
			set{_IsValid=value;}
		}
	   
		#endregion

		#region Events
		public  virtual event RuleEventHandler RuleFailure;
		#endregion


			

		#region Constructor
		/// <summary>
		/// All three parts are required, and each is hooked up before the view is first filled from
		/// the whole model using a null context.
		/// </summary>
		public eFormController(IFormView view,IFormModel model, IRuleContainer rules)
		{
		  // Validate
		  if (view==null)
		  {
			throw new System.NullReferenceException("View may not be null.");
		  }

		  if (model==null)
		  {
			throw new System.NullReferenceException("Model may not be null.");
		  }
		  if (rules==null)
		  {
			throw new System.NullReferenceException("Rules may not be null.");
		  }

		   this._View=view;
		   this._Model=model;
		   this._Rules=rules;

		   //hook up Rules

			this.HookUpHandler(rules);

			//Hook up the handling rules to the model
		   this.HookUpHandler(model);
			//Hook up the handling rules for the Controls
		   this.HookUpHandler(view);
			
		   

			// Initial setup
		   this._View.SetData(null,this._Model);


		} // eFormController
		#endregion


	/// <summary>
	/// move the display logic out of the view, and into this class
	/// </summary>
	/// <param name="o"></param>
		public override void HookUpHandler(IPririviaBase o)
		{
			// The object is tested against every interface, so one that implements several gets
			// every matching subscription. Hooking the same object twice subscribes it twice.
			IFormView fv=o as IFormView;
			if (fv!=null)
			{
			    fv.BoundValueChanging+=new DataChangingEventHandler(this.HandleBoundValueChanging);
			}


			IFormModel fm=o as IFormModel;
			if (fm!=null)
			{
			fm.DataChanged+=new DataChangingEventHandler(this.HandleDataChanged);
			fm.DataChanging+=new DataChangingEventHandler(this.HandleDataChanging);
			fm.LockChanged+=new DataChangingEventHandler(this.HandleLockChanged);
			}				

			IRuleContainer ir=o as IRuleContainer;
			if (ir!=null)
			{
			ir.RequestData+=new RequestDataEventHandler(this.HandleRequestData);
			ir.RuleFailure+=new RuleEventHandler(this.HandleRuleFailure);
				ir.RequestLock+=new LockEventHandler(this.HandleLockRequest);
			} 
	


			base.HookUpHandler (o);

		}
	
		public virtual void HandleDataChanging(object sender,DataChangingEventArgs args)
		{
			// The rule arguments carry the old and new values; a rule that sets Cancel rejects the
			// model change.
			RuleEventArgs rea=new RuleEventArgs(args.Context,true,args.OldValue,args.NewValue);
		
			_Rules.Apply(args.Context,rea);
			args.Cancel=rea.Cancel;
		}

		public virtual void HandleDataChanged(object sender, DataChangingEventArgs e)
		{
			_View.SetData(e.Context,e.NewValue);
		}

		protected virtual void HandleLockChanged(object sender,DataChangingEventArgs e)
		{
			// NewValue is the list of lock ids held on the context. A non-empty list locks the
			// view, an empty one unlocks it, and any other value is ignored.
			List<string> lockIds=e.NewValue as List<string>;
			if (lockIds!=null)
			{
				if (lockIds.Count>0)
				{
					_View.Lock(e.Context);
				}
				else
				{
					_View.Unlock(e.Context);
				}
			}
		}

		protected virtual void HandleLockRequest(object sender,LockEventArgs e)
		{
			if (e.IsLocking)
			{
				_Model.Lock(e.Context,e.LockId);
			}
			else
			{
				_Model.Unlock(e.Context,e.LockId);
			}
		
		}

		public virtual void HandleBoundValueChanging(object sender, DataChangingEventArgs args)
		{
			// cancel the change if the model refuses the value
			if(!_Model.SetData(args.Context,args.NewValue))
			{
			args.Cancel=true;
			}
		}

	/// <summary>
	/// Removal works with new delegate objects because delegates compare equal by target and
	/// method; it mirrors HookUpHandler.
	/// </summary>
	public override void UnhookHandler(IPririviaBase o)
		{
			IFormView fv=o as IFormView;
			if (fv!=null)
			{
				fv.BoundValueChanging-=new DataChangingEventHandler(this.HandleBoundValueChanging);
			}

			IFormModel fm=o as IFormModel;
			if (fm!=null)
			{
				fm.DataChanged-=new DataChangingEventHandler(this.HandleDataChanged);
				fm.DataChanging-=new DataChangingEventHandler(this.HandleDataChanging);
				fm.LockChanged-=new DataChangingEventHandler(this.HandleLockChanged);
			}				
			
			IRuleContainer ir=o as IRuleContainer;
			if (ir!=null)
			{
				ir.RequestData-=new RequestDataEventHandler(this.HandleRequestData);
				ir.RuleFailure-=new RuleEventHandler(this.HandleRuleFailure);
				ir.RequestLock-=new LockEventHandler(this.HandleLockRequest);
			} 

		base.UnhookHandler (o);
	}


		protected void OnRuleFailure(RuleEventArgs args)
		{
			if (RuleFailure!=null)
			{
				RuleFailure(args);
			} 		
		}//OnRuleFailure


		protected virtual void HandleRuleFailure(RuleEventArgs args)
		{
			// Inline failures only reach subscribers of RuleFailure and leave IsValid unchanged.
			if (args.IsInline)
			{
				
				if (this.RuleFailure!=null)
				{
					RuleFailure(args);
				}
			}
			else
			{
				//Its a ShowStopper rule!
				_View.SetErrorCondition(args.Context);
				// Only ApplyRules sets this back to true.
				_IsValid=false;
			}
		}//HandleRuleFailure


		protected virtual void HandleRequestData(object sender, RequestDataEventArgs args)
		{
			if (args.IsUpdating)
			{
				_Model.SetData(args.Context,args.Data);
			}
			else
			{
			// A leaf node gives its value, any other node gives itself, and a missing node leaves
			// args.Data unchanged.
			eDataNode n=_Model.Get(args.Context);
			if (n!=null)
			{
				if (n.IsLeafNode)
					args.Data=n.Data;
				else
					args.Data=n;
			}
			
			}
		}//HandleRequestData

		public virtual void ApplyRules()
		{
			// Reset first, so that IsValid afterwards reflects only the failures raised during
			// this pass.
			this._IsValid=true;
			this._Rules.Apply();
		}//ApplyRules


		public virtual void SaveData(string filename)
		{
			StringBuilder sb=new StringBuilder();

			StringWriter sw=new StringWriter(sb);
			XmlTextWriter xtr=new XmlTextWriter(sw);
			this._Model.WriteXml(xtr);

				// The false argument overwrites any existing file.
				StreamWriter fileWriter=new StreamWriter(filename,false);
				fileWriter.Write(sb.ToString());
				fileWriter.Flush();
				fileWriter.Close();
		}


		public virtual void OpenData(string filename)
		{
			XmlTextReader xtr=new XmlTextReader(filename);
			// A null resolver stops external entities and DTDs from being fetched while reading.
			xtr.XmlResolver=null;
			this._Model.ReadXml(xtr);
			// Refills the whole view from the newly loaded model.
			_View.SetData(null,_Model);

		}

		public virtual void UnHook()
		{
			// Removes every subscription the constructor made, so the model, rules and view no
			// longer call into this controller.
			UnhookHandler(_Model);
			UnhookHandler(_Rules);
			UnhookHandler(_View);
		}
		
	}//eFormController
}//Pririvia.eSubmit.Core.Controller
