#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;

#endregion

namespace Pririvia.eSubmit.Core.UI
{	public class eGroupBox : GroupBox, IeControl
	{
        #region Private Attributes

        /// <summary>
        /// This context's Key is prepended to contexts bubbling up from children and combined with
        /// contexts passed down to them.
        /// </summary>
        private eDataContext _DataContext = new eDataContext();
        private System.ComponentModel.IContainer components;
        private bool _DrawText;
        private bool _IsUsedInInherited;
        private bool _HasError = false;

        #endregion
        
        #region Protected Methods

        protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.Name = "eGroupBox";
		}

        #endregion
        
        #region Public Attributes

        /// <summary>
        /// Content serialization makes the designer write the context's members instead of
        /// replacing the instance.
        /// </summary>
        [DefaultValue( typeof( eDataContext ) )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content )]
        public eDataContext DataContext
        {
            get { return _DataContext; }
            set
            {
                _DataContext = value;
            }
        }

        [DefaultValue(true)]
        public bool DrawText
        {
            get { return _DrawText; }
            set
            {
                _DrawText = value;
            }
        }

        [DefaultValue( true )]
        public bool IsUsedInInherited
        {
            get { return _IsUsedInInherited; }
            set { _IsUsedInInherited = value; }
        }

        [DefaultValue( false )]
        [Browsable( false )]
        public bool HasError
        {
            get { return _HasError; }
            set { _HasError = value; }
        }
     
        #endregion
        
        #region Public Methods
        public eGroupBox()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
        }

        /// <summary>
        /// Raised with the child's context prefixed by this box's key, so listeners receive the
        /// full path.
        /// </summary>
        public event DataChangingEventHandler BoundValueChanging;
        /// <summary>
        /// Handles the controls added event.
        /// It will subscribe the BoundValueChanging event for the controls that implement the IeControl interface.
        /// So that if any of the subcontrol have their bound value changed, this event could be called.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlAdded( ControlEventArgs e )
        {
            IeControl control = e.Control as IeControl;
            if ( control != null )
            {
                // Children added at any time forward their changes through this box.
                // OnControlRemoved unsubscribes them, so removed children stop raising here.
                control.BoundValueChanging += new DataChangingEventHandler( HandleBoundValueChanging );
            }
            base.OnControlAdded( e );
        }

        /// <summary>
        /// Handles the controls removed event.
        /// It will unsubscribe the BoundValueChanging event for the controls that implement the IeControl interface and will be removed from the controls collection.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlRemoved( ControlEventArgs e )
        {
            IeControl control = e.Control as IeControl;
            if ( control != null )
            {
                control.BoundValueChanging -= new DataChangingEventHandler( HandleBoundValueChanging );
            }
            base.OnControlRemoved( e );
        }


        /// <summary>
        /// set the control value to new value
        /// </summary>
        /// <param name="context">The context has the form '/Object1[i]/Object2[j]/../Property', where Object1/Object2/.. represents parent object, <br />i/j/... is the index of parent object
        /// , and Property is the actual property in the object. The rules of creating context can be found in the help file - data binding overview page </param>
        /// <param name="newValue">the new value which we want to set to the properties  </param>
        public virtual void SetData( eDataContext context, object newValue )
        {
            eDataNode node = newValue as eDataNode;
            // Lock when the node is locked and the context is empty, equals this box's context or
            // is a parent of it.
            bool toLock = false;
            if ( node != null && node.IsLocked )
            {
                if ( context == null || context.Count == 0 || context.IsParentOf(DataContext) || context.Equals( DataContext) )
                {
                    toLock = true;
                }
            }

            eDataNode tempNode;

            // With no context the whole tree was passed, so the locked check uses the subnode at
            // this box's DataContext.
            if ( context == null || context.Count == 0 )
            {
                if ( node != null )
                {
                    tempNode = node.Get( DataContext );

                    if ( tempNode != null && tempNode.IsLocked ) // if the node is locked we need to prevent editing, but allow refreshing
                    { 
                        toLock = true;
                    }
                }
            }

            foreach ( Control c in this.Controls )
            {
                IeControl ieControl = c as IeControl;
                if ( ieControl != null )
                {
                    // Children receive the subnode at this box's DataContext rather than the root
                    // node. Otherwise they receive the value unchanged.
                    if ( ( context == null || context.Count == 0 ) && node != null )
                    {
                        tempNode = node.Get( DataContext );
                        ieControl.SetData( DataContext.Key - context, tempNode );
                    }
                    else ieControl.SetData( DataContext.Key - context, newValue );
                }

                // Disabling comes after SetData, so a locked child still shows the refreshed
                // value. Controls that are not IeControl are disabled too.
                if ( toLock )
                {
                    c.Enabled = false;//  lock;
                }
            }
        }

        /// <summary>
        /// lock the controls on the group box
        /// </summary>
        /// <param name="context">The context specific for lock part of the controls</param>
        public virtual void Lock( eDataContext context )
        {
            foreach ( Control c in this.Controls )
            {
                IeControl ieControl = c as IeControl;
                if ( ieControl != null )
                {
                    ieControl.Lock( DataContext.Key - context );
                }


                // Children are both told to lock and disabled when the context covers this box.
                if ( context == null || context.Count == 0 || context.IsParentOf( DataContext) || context.Equals( DataContext) )
                {
                    c.Enabled = false;//  lock;
                }
            }
        }

        /// <summary>
        /// unlock the controls on the group box
        /// </summary>
        /// <param name="context">The context specific for unlock part of the controls</param>
        public virtual void Unlock( eDataContext context )
        {
            foreach ( Control c in this.Controls )
            {
                IeControl ieControl = c as IeControl;
                // IeControl children unlock themselves and are not re-enabled here. Only other
                // controls get Enabled set to true, and only when the context covers this box.
                if ( ieControl != null )
                {
                    ieControl.Unlock( DataContext.Key - context );
                }
                else if ( context == null || context.Count == 0 || context.IsParentOf( DataContext ) || context.Equals( DataContext ) )
                {
                    c.Enabled = true;
                }

            }
        }


        /// <summary>
        /// Draw the group-box and its controls on a Graphics object, it is called when print a form or printing a work area.
        /// </summary>
        /// <param name="image">this Graphics object represents a form's graphics</param>
        /// <param name="leftOffset">the left offset that determines the leftwards position of the group box and its controls</param>
        /// <param name="topOffset">the top offset that determines the topwards position of the group box and its controls</param>
        /// <param name="xScale">the ratio convert pixels on the screen to pixels om the image</param>
        /// <param name="yScale">the ratio convert pixels on the screen to pixels om the image</param>
        public virtual void DrawControl( Graphics image, int leftOffset, int topOffset, float xScale, float yScale )
        {

            // Offsets accumulate through nesting. A box at Left 10 under offset 5 hands 15 to its
            // children. The box itself and children that are not IeControl are not drawn.
            int left = leftOffset + this.Left;
            int top = topOffset + this.Top;

            foreach ( Control c in this.Controls )
            {
                IeControl ieControl = c as IeControl;
                if ( ieControl != null )
                {
                    ieControl.DrawControl( image, left, top, xScale, yScale );
                }

            }
        }


        /// <summary>
        /// A handler of the control's BoundValueChanging event.
        /// The eGroupBox itself will call its BoundValueChanging event with an updated context.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void HandleBoundValueChanging(object sender, DataChangingEventArgs e)
        {
            // With no listeners, e.Context is left unchanged.
            if ( BoundValueChanging != null )
            {
                // Each enclosing box prepends its own key, so the outermost key ends up first.
                e.Context = this.DataContext.Key + e.Context;
                BoundValueChanging( sender, e );
            }
        }
 
        /// <summary>
        /// Set error mark on control if the control's bound value is not correct.
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetErrorCondition( eDataContext context )
        {
            foreach ( Control c in this.Controls )
            {
                IeControl ieControl = c as IeControl;
                if ( ieControl != null )
                {
                    ieControl.SetErrorCondition( DataContext.Key - context );
                }

            }
        }

        #endregion
        
    }
}
