using System;
using System.ComponentModel;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
    public class eTabPage : TabPage
    {
        private IContainer components;

        public eTabPage()
            : base()
        {
            // The DoubleBuffer style only takes effect together with UserPaint and
            // AllPaintingInWmPaint. All three are set so the page paints off-screen and does not
            // flicker while it scrolls.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            InitializeComponent();
            AllowDrop = true;

            Name = "eTabPage";
            AutoScroll = true;
        }

        public event DataChangingEventHandler BoundValueChanging;

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Only ePage children are hooked. Each added page's change notices are raised again by
            // this tab, so a form can listen to the tab instead of to every page.
            ePage page = e.Control as ePage;
            if (page != null)
            {
                page.BoundValueChanging += new DataChangingEventHandler(HandleBoundValueChanging);
            }

            base.OnControlAdded(e);
        }

        /// <summary>
        /// Sets the data for all ePages on this tab
        /// </summary>
        /// <param name="context">Context of the data</param>
        /// <param name="newValue">The new value.  Can be an actual value, a null or empty value, or a list of values</param>
        public void SetData( eDataContext context, object newValue )
        {
            // Only direct ePage children get the data. Other controls, and any ePage nested inside
            // them, are skipped. Lock, Unlock and SetErrorCondition follow the same rule.
            foreach ( Control page in this.Controls )
            {
                ePage thisPage = page as ePage;
                if ( thisPage != null )
                {
                    thisPage.SetData( context, newValue );
                }
            }
        }

        /// <summary>
        /// Locks down all pages in this tab that are subsets of the given data context
        /// </summary>
        /// <param name="context">Context to lock on</param>
        public void Lock( eDataContext context )
        {
            foreach ( Control page in this.Controls )
            {
                ePage thisPage = page as ePage;
                if ( thisPage != null )
                {
                    thisPage.Lock( context );
                }
            }
        }

        /// <summary>
        /// Flags all pages in this tab that are children of the given context as having errors
        /// </summary>
        /// <param name="context">Context to test on</param>
        public void SetErrorCondition( eDataContext context )
        {
            foreach ( Control page in this.Controls )
            {
                ePage thisPage = page as ePage;
                if ( thisPage != null )
                {
                    thisPage.SetErrorCondition( context );
                }
            }
        }

        /// <summary>
        /// Unlocks down all pages in this tab that are subsets of the given data context
        /// </summary>
        /// <param name="context">Context to match against</param>
        public void Unlock( eDataContext context )
        {
            foreach ( Control page in this.Controls )
            {
                ePage thisPage = page as ePage;
                if ( thisPage != null )
                {
                    thisPage.Unlock( context );
                }
            }
        }

        /// <summary>
        /// The same event args go to every listener, so a Cancel set by any of them is seen by the
        /// page that raised the change. With no listener attached, nothing is cancelled.
        /// </summary>
        protected virtual void HandleBoundValueChanging( object sender, DataChangingEventArgs e )
        {
            if ( BoundValueChanging != null )
            {
                this.BoundValueChanging( sender, e );
            }
        }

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
            this.Name = "eTabPage";
        }
    }
}
