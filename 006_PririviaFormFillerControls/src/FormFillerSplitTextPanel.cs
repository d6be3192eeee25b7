/*
 * Keeps one value spread over the panel's child text boxes, ordered by TabIndex. GetGroupValue
 * joins their texts with separators, and SetGroupValue splits a value back into them. The split
 * uses the characters in SplitCharacters, or line breaks when BreakOnEnter is set. Each text box
 * added to the panel is hooked so that typing a separator, or pressing Enter in break mode, moves
 * focus to the next control instead.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Panel that splits one value across the text boxes it contains.
	/// </summary>
	public class FormFillerSplitTextPanel : FormFillerPanel
	{
        string _SplitCharacters;
        bool _BreakOnEnter;
        public bool BreakOnEnter
        {
            get { return _BreakOnEnter; }
            // Turning break mode on clears the separators, and turning it off does not bring them
            // back, so SplitCharacters must be set again.
            set
            {
                _BreakOnEnter= value;
                if (_BreakOnEnter) _SplitCharacters = null;
            }
        }

        public string SplitCharacters
        {
            get { return _SplitCharacters; }
            set { _SplitCharacters= value; }
        }

        /// <summary>
        /// Text boxes keyed by TabIndex and rebuilt by SortControls before each join or split; two
        /// boxes with the same TabIndex make SortedList.Add throw ArgumentException.
        /// </summary>
        SortedList _SortedControls = new SortedList();
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormFillerSplitTextPanel()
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            // 
            // FormFillerSuperPanel
            // 
            this.Name = "FormFillerSuperPanel";
            this.Size = new System.Drawing.Size(212, 88);
        }
		#endregion

		/// <summary>
		/// Empties only TextBox children; any other child controls keep their contents.
		/// </summary>
		public override void  Clear()
		{
			foreach(Control c in Controls)
			{
				if(c is TextBox) c.Text = "";
			}
		}

		protected void SortControls()
		{
			_SortedControls.Clear();
			foreach(Control c in Controls)
			{
				if(c is TextBox) _SortedControls.Add(c.TabIndex,c);
			}
		}
		/// <summary>
		/// Both value accessors go through the inherited GroupValue property.
		/// </summary>
		public override string GetValue()
		{
			return GroupValue;
		}

		public override void SetValue(string newValue)
		{
			GroupValue = newValue;
		}
		public override string GetGroupValue()
		{
			string ret = "";
			int curItem = 0;
			SortControls();

			// Joins in tab order: after box n, separator character n is appended while one exists.
			// Example: boxes "555", "123", "4567" with separators "--" give "555-123-4567",
			// because there is no third separator.
			foreach(TextBox c in _SortedControls.Values)
			{
				ret += c.Text;
                // No separator is added while the result is still empty, so leading empty boxes
                // add none; in that case, or once separators run out, a line break is added
                // instead when BreakOnEnter is set.
                if (ret != string.Empty && _SplitCharacters != null && _SplitCharacters.Length > curItem)
				{
                    ret += _SplitCharacters[curItem].ToString();
				}
                else if (_BreakOnEnter)
                {
                    ret += System.Environment.NewLine;
                }
				curItem++;
			}
			return ret;
		}

		public override void SetGroupValue(string groupValue)
		{	
			SortControls();
			Clear();
			if(groupValue != null)
			{
				int curIndex = 0;
                ArrayList a = new ArrayList();
                if (_BreakOnEnter)
                {
                    // Splitting on each character of NewLine leaves empty pieces where two such
                    // characters meet, as in a CR LF pair; those are dropped here, while the
                    // separator split below keeps empty pieces.
                    foreach (string s in groupValue.Split(System.Environment.NewLine.ToCharArray()))
                    {
                        if (s != String.Empty) a.Add(s);
                    }
                }
                else if (_SplitCharacters != null) a.AddRange(groupValue.Split(_SplitCharacters.ToCharArray()));
				// Pieces fill boxes in tab order and pieces beyond the number of boxes are
				// ignored; with neither mode set the list stays empty, so the boxes stay cleared.
				foreach(string toAdd in a)
				{
					if(_SortedControls.Count > curIndex)
					{
						((TextBox)_SortedControls.GetByIndex(curIndex)).Text = toAdd;
						curIndex++;
					}
				}
			}
		}
		protected override void  OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			HookUpEvents(e.Control);
		}

		protected virtual void HookUpEvents(Control c)
		{
			if(c is TextBox)
			{
				((TextBox)c).KeyPress += new KeyPressEventHandler(Handle_KeyPress);
				((TextBox)c).KeyDown += new KeyEventHandler(Handle_KeyDown);
			}
		}

		private void Handle_KeyPress(object sender, KeyPressEventArgs e)
		{
            // A typed separator moves focus to the next control in tab order and is swallowed; if
            // there is no next control, the character goes into the box.
            if (_SplitCharacters != null && _SplitCharacters.IndexOf(e.KeyChar) >= 0)
			{
				Control nextControl = this.GetNextControl((Control)sender,true);
				
				if(nextControl != null)
				{				
					nextControl.Focus();
					e.Handled = true;
				}
			}
		}

        private void Handle_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is caught in KeyDown, where the key code is available, and moves focus on the
            // same way.
            if (_BreakOnEnter && e.KeyCode == Keys.Return)
            {
                Control nextControl = this.GetNextControl((Control)sender, true);

                if (nextControl != null)
                {
                    nextControl.Focus();
                    e.Handled = true;
                }
            }
        }
    }
}
