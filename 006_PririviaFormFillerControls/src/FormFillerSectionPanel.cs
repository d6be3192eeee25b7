using System.ComponentModel;
using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
  public class FormFillerSectionPanel : FormFillerPanel
  {
    private string _SectionID;
    private System.ComponentModel.IContainer components = null;
                                
    
    /// <summary>
    /// This string is stores the section ID. By setting the ID different functions in the A2010
    /// class can be used to either:
    /// a) Make the Section visible or not according to a Yes or No response depending upon product type.
    /// b) Change the decription of the section panel
    /// c) Set the background color of the section panel
    /// </summary>
    [System.ComponentModel.DefaultValue("")]
    public string SectionID
    {
      get { return _SectionID; }
      set { _SectionID = value; }
    }

    /// <summary>
    /// Section panel is a base class for collecting similar sets of questions together into a framework
    /// to find them easier to layout and manage later
    /// </summary>
    public FormFillerSectionPanel()
    {
      // Starts as "" so the value matches the designer default.
      SectionID = "";
      // This goes through the hiding Enabled property, i.e. Unlock(Control), and stays disabled if
      // other locks are set.
      Enabled = true;
    }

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
      components = new System.ComponentModel.Container();
    }
  }
}
