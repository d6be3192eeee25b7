using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Pririvia.eSubmit.Core.UI;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;

namespace Pririvia.eSubmit.Core.Design
{
    /// <summary>
    /// Designer for eTabControl. It adds verbs to add and remove pages, keeps pages in step when
    /// components are deleted, and makes a click on a tab header select that page's content.
    /// </summary>
    public class eTabControlDesigner : ParentControlDesigner
    {
        public eTabControlDesigner()
        {
        }

        private IComponentChangeService changeService;

        #region Overrides
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // The service is kept so that Dispose unhooks the same handler it hooked here.
            changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));

            // Hook to the ComponentRemoving event
            changeService.ComponentRemoving += new ComponentEventHandler(OnRemoving);

            // Add the desiger menu item
            this.Verbs.Add(new DesignerVerb("Add eTabPage", new EventHandler(OnAddTabPage)));
            this.Verbs.Add(new DesignerVerb("Remove eTabPage", new EventHandler(OnRemoveTabPage)));
            
        }

        protected override void Dispose(bool disposing)
        {
            // Unhook the ComponentRemoving event
            changeService.ComponentRemoving -= new ComponentEventHandler(OnRemoving);
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Called for every component removed in the designer host, so the component type is
        /// checked before anything is changed.
        /// </summary>
        private void OnRemoving(Object sender, ComponentEventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

            eTabPage tabPage = e.Component as eTabPage;

            // The Changing/Changed pair around the removal lets the designer's undo and
            // serialization record the change.
            if (tabPage != null && Control.TabPages.Contains(tabPage))
            {
                // User has removed this tab via control menu. Remove the tab from the Control.
                changeService.OnComponentChanging(Control, null);
                Control.Controls.Remove(tabPage);
                changeService.OnComponentChanged(Control, null, null, null);
            }
            else if (e.Component == Control)
            {
                // Control is being removed. Remove all the TabPages as well.
                for (int i = Control.TabPages.Count - 1; i >= 0; i--)
                {
                    TabPage page = Control.TabPages[i];
                    changeService.OnComponentChanging(Control, null);
                    Control.Controls.Remove(page);
                    host.DestroyComponent(page);
                    changeService.OnComponentChanged(Control, null, null, null);
                }
            }
        }

        /// <summary>
        /// Called when the user clicks "Add eTabPage" designer menu.
        /// </summary>
        private void OnAddTabPage(Object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            // All steps form one undo unit named "Add Page".
            DesignerTransaction transaction = host.CreateTransaction("Add Page");
            eTabPage newPage = (eTabPage)host.CreateComponent(typeof(eTabPage));
            changeService.OnComponentChanging(Control, null);

            Control.Controls.Add(newPage);
            // The name comes from the 1-based position; the third page becomes "eTabPage3" with
            // the text "Page 3".
            int pageIndex = Control.TabPages.IndexOf(newPage) + 1;
            newPage.Name = "eTabPage" + (pageIndex).ToString();
            newPage.Text = "Page " + pageIndex.ToString();

            // Every new tab page gets one ePage child. When the tab control sits directly on an
            // eForm, the ePage takes that form's size.
            ePage formPage = (ePage)host.CreateComponent(typeof(ePage));
            
            newPage.Controls.Add(formPage);
            

            if ((Control.Parent != null) && (Control.Parent is eForm))
            {
                formPage.PaperSize = ((eForm)Control.Parent).FormSize;
            };
 
            // Counts the ePage controls on all tab pages of the tab control, formPage included.
            pageIndex = 0;
            foreach( Control tab in Control.TabPages)
            {
                foreach( Control cnt in tab.Controls)
                {
                    if (cnt is ePage)                
                    {
                        pageIndex++;
                    }
                }
            }
            formPage.Name = "ePage" + pageIndex.ToString();
            formPage.Text = "ePage " + pageIndex.ToString();

            Control.SelectedTab = newPage;
            changeService.OnComponentChanged(Control, null, null, null);
            transaction.Commit();
        }

        /// <summary>
        /// Called when the user clicks "Remove eTabPage" designer menu.
        /// </summary>
        private void OnRemoveTabPage(Object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            DesignerTransaction transaction = host.CreateTransaction("Remove Page");

            changeService.OnComponentChanging(Control, null);
            // Removes the last child, which is the most recently added page. There must be at
            // least one page.
            Control targetPage = Control.Controls[Control.Controls.Count - 1];
            Control.Controls.Remove(targetPage);
            host.DestroyComponent(targetPage);
            
            // Let's select last page
            if (Control.Controls.Count > 0)
            {
                Control.SelectedTab = (eTabPage)Control.Controls[Control.Controls.Count - 1];                
            }

            // Moves the designer selection to the tab control so that the destroyed page is no
            // longer selected.
            ArrayList selectedControls = new ArrayList();
            selectedControls.Add(Control);
            ISelectionService selectionMgmtService = (ISelectionService)GetService(typeof(ISelectionService));
            selectionMgmtService.SetSelectedComponents(selectedControls);

            changeService.OnComponentChanged(Control, null, null, null);
            transaction.Commit();
        }

        /// <summary>
        /// Overriden so that we can filter out properties.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            // Control properties that will not have any effect on eTabPage.
            // You should add here any property that should be hided.
            base.PreFilterProperties(properties);
            // Base runs first so the entries exist. Removing a key that is absent leaves the
            // dictionary unchanged.
            properties.Remove("DockPadding");
            properties.Remove("DrawGrid");
            properties.Remove("Margin");
            properties.Remove("Padding");
            properties.Remove("BorderStyle");
            properties.Remove("ForeColor");
            properties.Remove("BackColor");
            properties.Remove("BackgroundImage");
            properties.Remove("BackgroundImageLayout");
            properties.Remove("GridSize");
            properties.Remove("ImeMode");
        }

        /// <summary>
        /// Returns the eTabPage that contains the given point.
        /// </summary>
        /// <param name="pt">The Point to be tested, pt have to be in client coordinate (e.g., tabControl.PointToClient(Cursor.Position) ).</param>
        /// <returns>The eTabPage found or null if none found.</returns>
        protected eTabPage GetPageByPoint(Point pt)
        {
            // Returns the first header containing the point, or null when the hit page is not an
            // eTabPage.
            eTabPage found = null;
            for (int i = 0; i < Control.TabPages.Count; i++)
            {
                if (Control.GetTabRect(i).Contains(pt))
                {
                    found = Control.TabPages[i] as eTabPage;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Overriden to make sure eTabPage is the focused when we click 
        /// on eTabPages in the tab headers.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            // WM_LBUTTONDOWN = 513
            if (msg.Msg == 513)
            {
                // Check to see if user clicked on a tab header.
                Point pt = Control.PointToClient(Cursor.Position);
                eTabPage page = GetPageByPoint(pt);
                if (page != null)
                {
                    // Select the page first
                    Control.SelectedTab = page;

                    // Then, make sure the eTabPage is selected.
                    ArrayList selectedControls = new ArrayList();
                    // Selects the page's first child, which is the ePage that OnAddTabPage adds.
                    // When the page has no child, the page itself is selected.
                    selectedControls.Add(page.Controls.Count > 0 ? page.Controls[0] : page);
                    ISelectionService selectionMgmtService = (ISelectionService)GetService(typeof(ISelectionService));
                    selectionMgmtService.SetSelectedComponents(selectedControls);
                }
            }
            // Base still runs, so normal mouse handling continues after the selection change.
            base.WndProc(ref msg);
        }

        public override ICollection AssociatedComponents
        {
            // Returning the child controls lets copy and paste of the tab control carry its pages.
            get { return Control.Controls; }
        }

        /// <summary>
        /// Overriden. Returns the eTabControl that is being designed.
        /// </summary>
        public virtual eTabControl Control
        {
            get { return base.Control as eTabControl; }
        }

    }
}
