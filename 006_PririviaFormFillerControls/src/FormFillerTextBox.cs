/*
 * A WinForms text box for form filling that overlays a gray help-text label while it is empty,
 * swaps its background among highlight, normal and disabled colors as focus and enabled state
 * change, and refuses keystrokes or validation when the text would not fit the visible box.
 * Enabling is driven by a set of lock bits: Lock, Unlock, the Enabled setter and ObjectIsLocked
 * each recompute base.Enabled from IsLocked and raise OnEnabledChanged, which restores the label
 * and color. On enter, entries from AutoCompleteList, or a chosen property of each object in
 * BoundAutoCompleteList, are merged into AutoCompleteCustomSource. On leave, changed text is added
 * to AutoCompleteList and reported through BoundAutoCompleteLeave. DrawControl paints the text
 * onto a supplied Graphics at an offset and scale.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Microsoft.Ink;
using System.Diagnostics;
using System.Collections;
using System.Drawing;

using System.Reflection;
using Pririvia.Eapp.Utilities;

namespace Pririvia.FormFillerControls
{
    [Serializable]
    public class FormFillerTextBox : TextBox, IFormFillerBase
    {
        /// <summary>
        /// Set true by OnEnter when a named field's text is cleared; OnLeave reads it together with
        /// an empty Text to put OldValue back.
        /// </summary>
        public bool IsTextBoxReturnTrue { get; set; } = false;
        /// <summary>
        /// Text saved by OnEnter just before it clears one of the named fields, unlike _OldValue,
        /// which is the text seen after entry.
        /// </summary>
        public string OldValue { get; set; } = string.Empty;


        /// <summary>
        /// InkEdit created by ExpandBox on top of this control's parent; CollapseBox copies its
        /// text back and sets the field to null.
        /// </summary>
        private InkEdit IE;
        /// <summary>
        /// Gates both ExpandBox and IE_Leave; false unless set elsewhere.
        /// </summary>
        private bool Ink = false;

        private string _UwId = "";
        private string _DataObjectName = "";
        private string _Instance = "";
        private string _DataPropertyName = "";
        private string _BoundPropertyName = "";
        private bool _DrawText = true;
        private Color _BackGroundColor;
        private bool _LimitToWidth = true;
        private FormFillerErrorProvider _ErrorProvider = null;
        private bool _ObjectIsLocked = false;
        private FormFillerLocksEnumeration _Locks = FormFillerLocksEnumeration.None;
        private bool _HasError = false;
        private Color _HighLightColor;
        private Color _DisabledColor;
        private bool _IsUsedInInherited = true;
        /// <summary>
        /// Caret position captured at key down, restored by OnKeyPress when a keystroke is refused.
        /// </summary>
        private int _LastPosition = 0;
        private string _ToolTip = "";
        private ToolTip _FormFillerToolTip = new ToolTip();
        /// <summary>
        /// Child label that shows HelpText in gray and is added to Controls only while Text is
        /// blank, so it covers the box until the user enters or types.
        /// </summary>
        private Label _InitialTextBox;
        /// <summary>
        /// Plain strings offered as suggestions when BoundPropertyName is empty; OnLeave appends
        /// new entries.
        /// </summary>
        private ArrayList _AutoCompleteList = new ArrayList();
        /// <summary>
        /// Objects whose display property OnEnter reads to build suggestions when BoundPropertyName
        /// is set.
        /// </summary>
        private ArrayList _BoundAutoCompleteList = new ArrayList();
        /// <summary>
        /// Non-empty text seen right after entry; OnLeave compares against it to decide whether the
        /// text changed.
        /// </summary>
        private string _OldValue = "";
        private bool _UsesAutoCompleteList = true;
        private bool _WriteToAutoCompleteList = true;
        private bool _ElectronicDisable = false;

        /// <summary>
        /// The help label starts at this control's size and is anchored on all four sides, so it
        /// stretches with the box; the HelpText setter copies the size again.
        /// </summary>
        public FormFillerTextBox()
        {
            _InitialTextBox = new Label();
            _InitialTextBox.Location = new Point( 0, 0 );
            _InitialTextBox.Size = this.Size;
            _InitialTextBox.Click += new EventHandler( _InitialTextBox_Click );
            _InitialTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
                AnchorStyles.Left | AnchorStyles.Right;
            _InitialTextBox.ForeColor = Color.Gray;
            // The BackGroundColor setter also writes BackColor, so the box starts out
            // PaleTurquoise.
            BackGroundColor = Color.PaleTurquoise;
            BorderStyle = BorderStyle.None;
            DrawText = true;
            Multiline = false;
            Text = "";
            DisabledColor = Color.White;
            HighLightColor = Color.Yellow;
            LimitToWidth = true;
            CharacterCasing = CharacterCasing.Upper;
            AllowDrop = true;
            WriteToAutoCompleteList = true;
            // With CustomSource, suggestions come only from AutoCompleteCustomSource, which
            // OnEnter fills from the two lists.
            AutoCompleteSource = AutoCompleteSource.CustomSource;
            AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }

        public ArrayList AutoCompleteList
        {
            set { _AutoCompleteList = value; }
            // Never returns null; while the field is null each call returns a new empty list that
            // is not stored in the field.
            get
            {
                if (_AutoCompleteList == null)
                    return new ArrayList();
                else
                    return _AutoCompleteList;
            }
        }

        public ArrayList BoundAutoCompleteList
        {
            set { _BoundAutoCompleteList = value; }
            get { return _BoundAutoCompleteList; }
        }

        [Category( "FormFiller" )]
        [DefaultValue( true )]
        public bool WriteToAutoCompleteList
        {
            set { _WriteToAutoCompleteList = value; }
            get { return _WriteToAutoCompleteList; }
        }

        [DefaultValue( true )]
        public bool UsesAutoCompleteList
        {
            set { _UsesAutoCompleteList = value; }
            get { return _UsesAutoCompleteList; }
        }

        [DefaultValue( "" )]
        public string BoundValue
        {
            set { SetValue( value ); }
            get { return GetValue(); }
        }

        [DefaultValue( null )]
        public FormFillerErrorProvider ErrorProvider
        {
            set { _ErrorProvider = value; }
            get { return _ErrorProvider; }
        }

        [DefaultValue( true )]
        public bool IsUsedInInherited
        {
            // Hiding the control goes together with the flag, and DrawControl also skips painting
            // when it is false.
            set
            {
                _IsUsedInInherited = value;
                Visible = _IsUsedInInherited;
            }
            get { return _IsUsedInInherited; }
        }

        [DefaultValue( false )]
        public bool HasError
        {
            set { _HasError = value; }
            get { return _HasError; }
        }

        [DefaultValue( "" )]
        public string HelpText
        {
            // The label is added only when the new help text is non-empty and the box is blank;
            // otherwise only its text, size, alignment and font change.
            set {
                if( _InitialTextBox != null )
                {
                    _InitialTextBox.Text = value;
                    _InitialTextBox.Size = this.Size;
                    if( value != null && value != String.Empty && Text.Trim() == String.Empty )
                        Controls.Add( _InitialTextBox );


                    // Maps the text box alignment to the top row of the label, e.g. Right gives
                    // TopRight, so the hint sits where typed text would appear.
                    switch( TextAlign ) {
                        case HorizontalAlignment.Center:
                            _InitialTextBox.TextAlign = ContentAlignment.TopCenter;
                            break;
                        case HorizontalAlignment.Right:
                            _InitialTextBox.TextAlign = ContentAlignment.TopRight;
                            break;
                        default:
                            _InitialTextBox.TextAlign = ContentAlignment.TopLeft;
                            break;
                    }

                    // Font and alignment are copied at the moment HelpText is set; later changes
                    // to Font or TextAlign do not reach the label.
                    _InitialTextBox.Font = this.Font;
                }
            }
            get {
                if( _InitialTextBox == null )
                    return "";
                else
                    return _InitialTextBox.Text;
            }
        }

        [DefaultValue( false )]
        public bool ObjectIsLocked
        {
            // Independent of the lock bits: clearing this flag enables the box only when no bit in
            // Locks is set either.
            set
            {
                _ObjectIsLocked = value;
                base.Enabled = !IsLocked;
                Debug.WriteLine( Name.ToString() + " (_ObjectIsLocaked): " + Text.ToString() );
                OnEnabledChanged( new EventArgs() );
            }
            get { return _ObjectIsLocked; }
        }

        /// <summary>
        /// Adds lock bits with OR, so several reasons can hold the box disabled at once;
        /// base.Enabled is recomputed from IsLocked each time.
        /// </summary>
        public void Lock( FormFillerLocksEnumeration l )
        {
            _Locks |= l;
            base.Enabled = !IsLocked;
            Debug.WriteLine( Name.ToString() + " (Lock Set Property): " + Text.ToString() );
            OnEnabledChanged( new EventArgs() );
        }

        public void Unlock( FormFillerLocksEnumeration l )
        {
            // Clears only the given bits; e.g. with Control and another bit set, Unlock(Control)
            // leaves the other bit, so the box stays disabled.
            _Locks = _Locks & ~l;
            base.Enabled = !IsLocked;
            Debug.WriteLine( Name.ToString() + " (Unlock Set Property): " + Text.ToString() );
            OnEnabledChanged( new EventArgs() );
        }

        public FormFillerLocksEnumeration Locks { get { return _Locks; } }

        /// <summary>
        /// True while any lock bit is set or ObjectIsLocked is true.
        /// </summary>
        public bool IsLocked { get { return _Locks != FormFillerLocksEnumeration.None || _ObjectIsLocked; } }

        /// <summary>
        /// Hides rather than overrides Control.Enabled, so only code that uses this type sees it;
        /// setting it toggles the Control lock bit, and the getter reports the resulting
        /// base.Enabled.
        /// </summary>
        public new bool Enabled
        {
            set
            {
                Debug.WriteLine( Name.ToString() + " (Enabled Set Property): " + Text.ToString() );
                if( value )
                {
                    Unlock( FormFillerLocksEnumeration.Control );
                }
                else
                {
                    Lock( FormFillerLocksEnumeration.Control );
                }

                // Lock and Unlock have already raised OnEnabledChanged, so this raises it a second
                // time per assignment.
                OnEnabledChanged( new EventArgs() );
            }
            get { return base.Enabled; }
        }

        [Category("FormFiller")]
        [DefaultValue( false )]
        public bool ElectronicDisable
        {
            set { _ElectronicDisable = value; }
            get { return _ElectronicDisable; }
        }

        public string ToolTip
        {
            // A null value removes every tip from this control's own ToolTip instance; any other
            // value replaces the current tip.
            set
            {
                _ToolTip = value;
                if (value == null)
                {
                    _FormFillerToolTip.RemoveAll();
                }
                else
                {
                    _FormFillerToolTip.SetToolTip(this, value);
                }
            }
            get { return _ToolTip; }
        }

        [DefaultValue( "" )]
        public string UwId
        {
            set { _UwId = value; }
            get { return _UwId; }
        }

        [DefaultValue( "" )]
        public string Instance
        {
            set { _Instance = value; }
            get { return _Instance; }
        }

        [Category( "FormFiller" )]
        [Description( "Name of property on this object that you wish to bind to." )]
        [DefaultValue( "" )]
        public string BoundPropertyName
        {
            set { _BoundPropertyName = value; }
            get { return _BoundPropertyName; }
        }

        [Category( "FormFiller" )]
        [Description( "Name of a property in the current class that contains a reference to the object you wish to bind to  or the key to store when not binding." )]
        [DefaultValue( "" )]
        public string DataObjectName
        {
            set { _DataObjectName = value; }
            get { return _DataObjectName; }
        }

        [Category( "FormFiller" )]
        [Description( "Name of the property on the object referenced by the this.DataObjectName that you wish to store or the property key name to store when not binding" )]
        [DefaultValue( "" )]
        public string DataPropertyName
        {
            set { _DataPropertyName = value; }
            get { return _DataPropertyName; }
        }

        [DefaultValue( true )]
        public bool DrawText
        {
            set { _DrawText = value; }
            get { return _DrawText; }
        }

        /// <summary>
        /// Redeclared only to give the designer a PaleTurquoise default.
        /// </summary>
        [DefaultValue( typeof( Color ), "PaleTurquoise" )]
        public override Color BackColor
        {
            set { base.BackColor = value; }
            get { return base.BackColor; }
        }

        /// <summary>
        /// The resting color that leave, lost focus and re-enabling put back; setting it also
        /// applies it to BackColor at once.
        /// </summary>
        [DefaultValue( typeof( Color ), "PaleTurquoise" )]
        public Color BackGroundColor
        {
            get { return _BackGroundColor; }
            set
            {
                _BackGroundColor = value;
                BackColor = BackGroundColor;
                Debug.WriteLine( Name.ToString() + " (background Set Property): " + Text.ToString() );
            }
        }

        /// <summary>
        /// When true, OnKeyPress refuses characters that would overflow and OnValidating rejects
        /// text that does not fit.
        /// </summary>
        [DefaultValue( true )]
        public bool LimitToWidth
        {
            get { return _LimitToWidth; }
            set { _LimitToWidth = value; }
        }

        [DefaultValue( false )]
        public override bool Multiline
        {
            set { base.Multiline = value; }
            get { return base.Multiline; }
        }

        [DefaultValue( BorderStyle.None )]
        public new BorderStyle BorderStyle
        {
            set { base.BorderStyle = value; }
            get { return base.BorderStyle; }
        }

        [DefaultValue( "" )]
        public override string Text
        {
            set { base.Text = value; }
            get { return base.Text; }
        }

        /// <summary>
        /// Background used while the box has focus.
        /// </summary>
        [DefaultValue( typeof( Color ), "Yellow" )]
        public Color HighLightColor
        {
            set { _HighLightColor = value; }
            get { return _HighLightColor; }
        }

        /// <summary>
        /// Background used whenever the box is disabled.
        /// </summary>
        [DefaultValue( typeof( Color ), "White" )]
        public Color DisabledColor
        {
            set { _DisabledColor = value; }
            get { return _DisabledColor; }
        }

        /// <summary>
        /// IsTextTooLong applies this casing before measuring, since typed characters are converted
        /// before display.
        /// </summary>
        [DefaultValue( CharacterCasing.Upper )]
        public new CharacterCasing CharacterCasing
        {
            set { base.CharacterCasing = value; }
            get { return base.CharacterCasing; }
        }

        public event BoundAutoCompleteHandler BoundAutoCompleteLeave;

        /// <summary>
        /// Handlers receive only the args object, which carries this control and the text.
        /// </summary>
        public virtual void OnBoundAutoCompleteLeave( BoundAutoCompleteArgs e )
        {
            Debug.WriteLine( Name.ToString() + " (Bounb Auto Complete Leave): " + Text.ToString() );
            if( BoundAutoCompleteLeave != null )
                BoundAutoCompleteLeave( e );
        }

        /// <summary>
        /// Draws nothing unless DrawText and IsUsedInInherited are true and Text is non-empty;
        /// otherwise paints the text in black italic into this control's bounds mapped by offset
        /// and scale.
        /// </summary>
        public void DrawControl( System.Drawing.Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale )
        {
            if( ( DrawText ) && ( !String.IsNullOrEmpty( this.Text ) ) && ( IsUsedInInherited ) )
            {
                StringFormat _Format = new StringFormat();
                _Format.LineAlignment = StringAlignment.Near;
                // FitBlackBox lets glyph overhangs extend past the layout rectangle instead of
                // being clipped.
                _Format.FormatFlags = StringFormatFlags.FitBlackBox;                

                switch( TextAlign )
                {
                    case HorizontalAlignment.Center:
                        _Format.Alignment = StringAlignment.Center;
                        break;
                    case HorizontalAlignment.Left:
                        _Format.Alignment = StringAlignment.Near;
                        break;
                    case HorizontalAlignment.Right:
                        _Format.Alignment = StringAlignment.Far;
                        break;
                    default:
                        _Format.Alignment = StringAlignment.Near;
                        break;
                }

                using( Pen _Pen = new Pen( Brushes.Black, 1 ) )
                {
                    _Pen.Width = 1;

                    Font _Font;
                    // Multiline boxes use one point less before scaling: size 10 with XScale 2
                    // gives 18 instead of 20; the font size follows XScale only, not YScale.
                    if( Multiline )
                    {
                        _Font = new Font( Font.FontFamily, (float)( ( Font.Size - 1 ) * XScale ), FontStyle.Italic );
                    }
                    else
                    {
                        _Font = new Font( Font.FontFamily, (float)( Font.Size * XScale ), FontStyle.Italic );
                    }

                    // Each edge is offset then scaled, with the top raised 3 units first: Left
                    // 100, LeftOffSet 20, XScale 0.5 gives x 60; Top 50, TopOffSet 10, YScale 2
                    // gives y 114; Convert.ToInt16 rounds to the nearest integer.
                    RectangleF _Rectangle = new RectangleF( Convert.ToInt16( ( this.Bounds.Left + LeftOffSet) * XScale ), Convert.ToInt16( ( this.Bounds.Top + TopOffSet - 3 ) * YScale ), Convert.ToInt16( this.Bounds.Width * XScale ), Convert.ToInt16( this.Bounds.Height * YScale ) );

                    g.DrawString( this.Text, _Font, Brushes.Black, _Rectangle, _Format );
                    _Font.Dispose();
                }
            }
        }

        protected override void OnEnter( EventArgs e )
        {
            // Name matching is case-insensitive. Entering one of these fields with text clears it
            // and shows plain characters; OnLeave puts the old value back if it is left empty.
            if (this.Name.ToUpper().Equals("TxtItinNumber".ToUpper()) || this.Name.ToUpper().Equals("TxtOtherCountry1Tin".ToUpper())
            || this.Name.ToUpper().Equals("TxtOtherCountry2Tin".ToUpper()))
            {
                if (Text.Length > 0)
                {
                    IsTextBoxReturnTrue = true;
                    OldValue = Text;
                    Text = String.Empty;
                    this.PasswordChar = '\0';
                }
            }

            // Substring match on the upper-cased name, so any name containing DOB or DATEOFBIRTH
            // is handled this way.
            if (this.Name.ToUpper().Contains("DOB") || this.Name.ToUpper().Contains("DATEOFBIRTH"))
            {
                if (Text.Length > 0)
                {
                    IsTextBoxReturnTrue = true;
                    OldValue = Text;
                    Text = String.Empty;
                    this.PasswordChar = '\0';
                }
            }

            Debug.WriteLine( Name.ToString() + " (OnEnter 1): " + Text.ToString() );
            // The label is taken off before base.OnEnter so the user can type straight into the
            // box.
            if( Controls.Contains( _InitialTextBox ) )
                Controls.Remove( _InitialTextBox );

            base.OnEnter( e );

            // For fields just emptied above Text is blank here, so _OldValue keeps whatever it
            // held before.
            if( ! String.IsNullOrEmpty( this.Text ) )
                this._OldValue = this.Text;

            // In the designer the color, error state and ink box are left alone.
            if( ! DesignMode )
            {
                BackColor = HighLightColor;
                // Entering a field clears its error flag and its error provider, if one is set.
                RemoveErrorCondition();
                ExpandBox();
            }

            Debug.WriteLine( Name.ToString() + " (OnEnter 2): " + Text.ToString() );

            // Suggestions are only ever added here, never removed, and duplicates or empty strings
            // are skipped.
            if( UsesAutoCompleteList )
            {
                if( !String.IsNullOrEmpty( BoundPropertyName ) )
                {
                    foreach( object boundObject in BoundAutoCompleteList.ToArray() )
                    {
                        PropertyInfo prop = GetType().GetProperty( "Name" );

                        Type objType = boundObject.GetType();

                        // The property is chosen by the runtime type name of each bound object:
                        // FullName for EappPerson, Address1 for EappAddress and BankName for
                        // EappMoney.
                        switch ( objType.Name )
                        {
                            case "EappPerson":
                                prop = objType.GetProperty("FullName");
                                break;
                            case "EappAddress":
                                prop = objType.GetProperty("Address1");
                                break;
                            case "EappMoney":
                                prop = objType.GetProperty("BankName");
                                break;
                           
                        }

                        var val = prop.GetValue( boundObject, null );

                        // Null values are skipped; non-null values are converted with ToString
                        // before the duplicate and empty checks.
                        if( val != null )
                        {
                            string stringValue = val.ToString();
                            if( !AutoCompleteCustomSource.Contains( stringValue ) && !String.IsNullOrEmpty( stringValue ) )
                                AutoCompleteCustomSource.Add( stringValue );
                        }
                    }
                }
                else
                {
                    foreach( string s in AutoCompleteList.ToArray() )
                    {
                        if( !AutoCompleteCustomSource.Contains( s ) && !String.IsNullOrEmpty( s ) )
                            AutoCompleteCustomSource.Add( s );
                    }
                }
            }

            Debug.WriteLine( Name.ToString() + " (OnEnter 3): " + Text.ToString() );
        }

        /// <summary>
        /// Keeps the help label in sync with typing: shown while Text is blank or whitespace and
        /// HelpText is set, removed as soon as real text appears.
        /// </summary>
        protected override void OnTextChanged( EventArgs e )
        {
            base.OnTextChanged( e );
            Debug.WriteLine( Name.ToString() + " (OnTextChanged): " + Text.ToString() );
            if( Text.Trim() == String.Empty && _InitialTextBox.Text != String.Empty )
            {
                if( !Controls.Contains( _InitialTextBox ) )
                {
                    Controls.Add( _InitialTextBox );
                }
            }
            else
            {
                if( Controls.Contains( _InitialTextBox ) )
                {
                    Controls.Remove( _InitialTextBox );
                }

            }
        }

        /// <summary>
        /// Restores the help label for a blank box and puts back the resting or disabled color.
        /// </summary>
        protected override void OnLostFocus( EventArgs e )
        {
            base.OnLostFocus( e );
            if( Text.Trim() == String.Empty && _InitialTextBox.Text != String.Empty )
                Controls.Add( _InitialTextBox );

            if( Enabled )
            {
                BackColor = BackGroundColor;
            }
            else
            {
                BackColor = DisabledColor;
            }
        }

        /// <summary>
        /// Enter is raised before GotFocus, so a label that OnEnter removed is put back here when
        /// the box is blank and HelpText is not whitespace.
        /// </summary>
        protected override void OnGotFocus( EventArgs e )
        {
            base.OnGotFocus( e );
            if( Enabled )
            {
                if( Text.Trim() == String.Empty && _InitialTextBox.Text.Trim() != String.Empty )
                    Controls.Add( _InitialTextBox );

                BackColor = HighLightColor;
            }
            else
            {
                BackColor = DisabledColor;
            }
        }

        protected override void OnLeave( EventArgs e )
        {
            // The eight child owner name fields still feed AutoCompleteList but never raise
            // BoundAutoCompleteLeave.
            bool isNotChildOwnerName = true;
            if (this.Name.ToUpper().Equals("TxtChild1OwnerName".ToUpper()) || this.Name.ToUpper().Equals("TxtChild2OwnerName".ToUpper())
            || this.Name.ToUpper().Equals("TxtChild3OwnerName".ToUpper()) || this.Name.ToUpper().Equals("TxtChild4OwnerName".ToUpper())
            || this.Name.ToUpper().Equals("TxtChild5OwnerName".ToUpper()) || this.Name.ToUpper().Equals("TxtChild6OwnerName".ToUpper())
            || this.Name.ToUpper().Equals("TxtChild7OwnerName".ToUpper()) || this.Name.ToUpper().Equals("TxtChild8OwnerName".ToUpper()))
            {
                isNotChildOwnerName = false;
            }

            if (this.Name.ToUpper().Equals("TxtItinNumber".ToUpper()) || this.Name.ToUpper().Equals("TxtOtherCountry1Tin".ToUpper())
            || this.Name.ToUpper().Equals("TxtOtherCountry2Tin".ToUpper()))
            {
                // A field cleared on entry and left empty gets its saved value back; any non-empty
                // value is then masked with asterisks.
                if (IsTextBoxReturnTrue && Text.Length == 0)
                    Text = OldValue;
                if (Text.Length > 0)
                {
                    this.PasswordChar = '*';
                }
            }

            // Date-of-birth fields are masked whenever they hold text, including a value restored
            // from OldValue.
            if (this.Name.ToUpper().Contains("DOB") || this.Name.ToUpper().Contains("DATEOFBIRTH"))
            {
                if (Text.Length > 0)
                {
                    this.PasswordChar = '*';
                }
                if (IsTextBoxReturnTrue && Text.Length == 0)
                {
                    Text = OldValue;
                    this.PasswordChar = '*';
                }
            }
            
            Debug.WriteLine( Name.ToString() + " (OnLeave): " + Text.ToString() );

            // Only changed, non-blank text is recorded: entering with SMITH and leaving with SMITH
            // records nothing, while leaving with JONES adds JONES to the list and, when bound and
            // UsesAutoCompleteList is on, raises BoundAutoCompleteLeave.
            if( !String.IsNullOrEmpty( Text.Trim() ) && Text != _OldValue && _WriteToAutoCompleteList )
            {
                if( !AutoCompleteList.Contains( Text ) )
                    AutoCompleteList.Add( Text );

                if( !String.IsNullOrEmpty( BoundPropertyName ) && _UsesAutoCompleteList )
                {
                    if (isNotChildOwnerName) { 
                        OnBoundAutoCompleteLeave( new BoundAutoCompleteArgs( this, Text ) );
                    }
                }
            }
            // Leave handlers run after the restore, masking and autocomplete updates, so they see
            // the final text.
            base.OnLeave( e );

            if( Text.Trim() == String.Empty && _InitialTextBox.Text != String.Empty )
                Controls.Add( _InitialTextBox );

            if( Enabled )
            {
                BackColor = BackGroundColor;
            }
            else
            {
                BackColor = DisabledColor;
            }
        }

        /// <summary>
        /// Applies the box's casing, then for a single line compares the measured width with Width;
        /// for multiline it simulates word wrapping and compares the line count with how many lines
        /// fit in the client height.
        /// </summary>
        private bool IsTextTooLong( string textString )
        {
            Size _Size;
            bool IsTooLong = false;

            if( CharacterCasing == CharacterCasing.Upper )
            {
                textString = textString.ToUpper();
            }
            if( CharacterCasing == CharacterCasing.Lower )
            {
                textString = textString.ToLower();
            }

            if( !Multiline )
            {
                _Size = TextRenderer.MeasureText( textString, this.Font );
                if( _Size.Width > this.Width )
                {
                    IsTooLong = true;
                }
            }
            else
            {
                string TestChar = textString;
                string TestLine = "";
                int PageHeight, i, lineCount, lastspace, CarriagePos;

                // CR and LF are replaced only to measure line height; an empty string measures
                // zero, and then the text is reported as fitting.
                _Size = TextRenderer.MeasureText( TestChar.Replace( '\r', '\0' ).Replace( '\n', '\0' ), this.Font );
                if( _Size.Width != 0 && _Size.Height != 0 )
                {
                    // Integer division gives whole lines: ClientSize.Height 50 with a line height
                    // of 15 allows 3 lines.
                    PageHeight = (int)Math.Floor( (double)( this.ClientSize.Height / _Size.Height ) );
                    lineCount = 1;

                    for( i = 0; i < TestChar.Length; i++ )
                    {
                        switch( TestChar[i] )
                        {
                            // A CR starts a new counted line and LF only resets the current line,
                            // so a CRLF pair counts once.
                            case '\r':
                                TestLine = "";
                                lineCount += 1;
                                break;
                            case '\n':
                                TestLine = "";
                                break;
                            default:
                                TestLine = TestLine + TestChar[i].ToString();
                                _Size = TextRenderer.MeasureText( TestLine, this.Font );

                                // On overflow the word after the last space moves to the next
                                // line, or only the current character when the line has no space;
                                // either way one more line is counted.
                                if( _Size.Width > this.Width )
                                {
                                    lastspace = -1;
                                    lastspace = TestLine.LastIndexOf( " " );

                                    if( lastspace == -1 )
                                    {
                                        TestLine = TestChar[i].ToString();
                                    }
                                    else
                                    {
                                        if( TestLine.Length > lastspace + 1 )
                                        {
                                            TestLine = TestLine.Substring( lastspace + 1 );
                                        }
                                        else
                                        {
                                            TestLine = "";
                                        }
                                    }
                                    lineCount += 1;
                                }
                                break;
                        }
                    }

                    if( lineCount > PageHeight )
                    {
                        IsTooLong = true;
                    }
                }
            }

            return IsTooLong;
        }

        /// <summary>
        /// Records caret and key so OnKeyPress can tell deletes, arrows and clipboard shortcuts
        /// from new characters.
        /// </summary>
        protected override void OnKeyDown( KeyEventArgs e )
        {
            _LastPosition = this.SelectionStart;
            _LastKeyEventArg = e;
            base.OnKeyDown( e );
        }

        /// <summary>
        /// The check appends the character to the end of Text whatever the caret position, and
        /// swallows it when the result would not fit.
        /// </summary>
        protected override void OnKeyPress( KeyPressEventArgs e )
        {
            if( LimitToWidth )
            {
                // With no key down recorded yet the caret is sent to the end rather than to a
                // saved position.
                if( _LastKeyEventArg == null )
                {
                    if( IsTextTooLong( Text + e.KeyChar ) )
                    {
                        this.SelectionStart = Text.Length;
                        e.Handled = true;
                    }
                }
                else
                {
                    // Backspace, Delete, arrows and Ctrl+C, Ctrl+X and Ctrl+V skip the check, so
                    // editing a full box is never blocked.
                    if( ! ( _LastKeyEventArg.KeyCode == Keys.Back || _LastKeyEventArg.KeyCode == Keys.Delete ||
                       _LastKeyEventArg.KeyCode == Keys.Down || _LastKeyEventArg.KeyCode == Keys.Up ||
                       _LastKeyEventArg.KeyCode == Keys.Left || _LastKeyEventArg.KeyCode == Keys.Right ||
                       ( _LastKeyEventArg.KeyCode == Keys.C && _LastKeyEventArg.Control ) ||
                       ( _LastKeyEventArg.KeyCode == Keys.X && _LastKeyEventArg.Control ) ||
                       ( _LastKeyEventArg.KeyCode == Keys.V && _LastKeyEventArg.Control ) )
                       )
                        if( IsTextTooLong( Text + e.KeyChar ) )
                        {
                            this.SelectionStart = _LastPosition;
                            e.Handled = true;
                        }
                }
            }

            base.OnKeyPress( e );
        }

        public string GetValue()
        {
            return Text;
        }

        public void SetValue( string Value )
        {
            Text = Value;
        }

        /// <summary>
        /// Hides TextBoxBase.Clear; callers through a base reference get only the base behavior.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            this.Text = "";
        }

        private bool _bLockToggle;
        public bool bLockToggle {
            get { return (_bLockToggle); } 
            set { _bLockToggle = value; } 
        }

         /// <summary>
         /// Handler for the first button ExpandBox adds to the ink box; removes the last character
         /// of this box's Text, and does nothing when Text is empty.
         /// </summary>
         private void Back_Click( object sender, EventArgs e )
        {
            if( Text.Length > 0 )
                Text = Text.Remove( Text.Length - 1, 1 );
        }

        private void FormFillerTextBox_Recognition( object sender, InkEditRecognitionEventArgs e )
        {}

        /// <summary>
        /// Handler for the second ink-box button.
        /// </summary>
        private void Close_Click( object sender, EventArgs e )
        {
            CollapseBox();
        }

        /// <summary>
        /// Double-clicking opens the ink box, which happens only when Ink is true.
        /// </summary>
        protected override void OnDoubleClick( EventArgs e )
        {
            base.OnDoubleClick( e );

            ExpandBox();
        }

        /// <summary>
        /// Enabling shows the label for a blank box and the resting color; disabling always hides
        /// the label and shows DisabledColor.
        /// </summary>
        protected override void OnEnabledChanged( EventArgs e )
        {
            Debug.WriteLine( Name.ToString() + " (OnEnabledChange): " + Text.ToString() );
            base.OnEnabledChanged( e );

            if( Enabled )
            {
                if( Text.Trim() == String.Empty && _InitialTextBox.Text.Trim() != String.Empty )
                    Controls.Add( _InitialTextBox );

                BackColor = BackGroundColor;
            }
            else
            {
                if( Controls.Contains( _InitialTextBox ) )
                    Controls.Remove( _InitialTextBox );

                BackColor = DisabledColor;
            }
        }

        /// <summary>
        /// Does anything only when Ink is true and no ink box is open: an InkEdit three times this
        /// box's width and height is placed at its top-left in Parent, which must be non-null, with
        /// two 20-wide buttons stacked on its right edge, each half its height.
        /// </summary>
        private void ExpandBox()
        {
            Debug.WriteLine( Name.ToString() + " (ExpanbBox): " + Text.ToString() );
            if( Ink == true )
            {
                if( IE == null )
                {
                    IE = new InkEdit();
                    IE.Top = this.Top;
                    IE.Left = this.Left;
                    IE.Width = this.Width * 3;
                    IE.Height = this.Height * 3;
                    Parent.Controls.Add( IE );
                    IE.Visible = true;
                    IE.InkInsertMode = InkInsertMode.InsertAsInk;
                    IE.InkMode = InkMode.InkAndGesture;
                    IE.BringToFront();
                    IE.Focus();
                    IE.Leave += new EventHandler( IE_Leave );

                    Button backUpButton = new Button();
                    IE.Controls.Add( backUpButton );
                    backUpButton.BackColor = Color.LightGray;
                    backUpButton.Top = 0;
                    backUpButton.Height = IE.Height / 2;
                    backUpButton.Width = 20;
                    backUpButton.Left = IE.Width - backUpButton.Width;
                    backUpButton.Visible = true;
                    backUpButton.BringToFront();
                    backUpButton.Click += new EventHandler( Back_Click );
                    backUpButton.Text = "w";
                    backUpButton.Font = new Font( "Marlett", 8 );

                    Button closeButton = new Button();
                    IE.Controls.Add( closeButton );
                    closeButton.BackColor = Color.LightGray;
                    closeButton.Top = IE.Height / 2;
                    closeButton.Height = IE.Height / 2;
                    closeButton.Width = 20;
                    closeButton.Left = IE.Width - backUpButton.Width;
                    closeButton.Visible = true;
                    closeButton.BringToFront();
                    closeButton.Click += new EventHandler( Close_Click );
                    closeButton.Text = "a";
                    closeButton.Font = new Font( "Marlett", 10 );
                }
            }
        }

        public void SetBindingInfo( String SourceProperty, Object Object, String Property )
        {
        }

        /// <summary>
        /// Copies the ink text into this box, removes the ink box from Parent and clears the field,
        /// so the next ExpandBox builds a fresh one.
        /// </summary>
        private void CollapseBox()
        {
            if( IE != null )
            {
                Text = IE.Text;
                Parent.Controls.Remove( IE );
                IE = null;
            }
        }

        private void IE_Leave( object sender, EventArgs e )
        {
            if( Ink == true )
            {
            }
        }

        /// <summary>
        /// The label sits over the box and takes the click, so it is removed and focus is passed to
        /// the box itself.
        /// </summary>
        private void _InitialTextBox_Click( object sender, EventArgs e )
        {
            Controls.Remove( _InitialTextBox );
            this.Focus();
        }

        /// <summary>
        /// Only sets the flag; the error provider is left unchanged.
        /// </summary>
        public void SetErrorCondition()
        {
            _HasError = true;
        }

        public void RemoveErrorCondition()
        {
            if( ErrorProvider != null )
            {
                ErrorProvider.Clear();
            }
            _HasError = false;
        }

        /// <summary>
        /// Grows a prefix one character at a time and returns the length of the longest prefix
        /// whose width fits the client width: if 12 characters fit and 13 do not, the result is 12;
        /// an empty string gives 0 and text that fits entirely gives its full length.
        /// </summary>
        public int GetMaxStringLength( String measureString )
        {
            string TestChar = "";
            Size size;

            for( int i = 1; i <= measureString.Length; i++ )
            {
                TestChar = measureString.Substring( 0, i );
                size = TextRenderer.MeasureText( TestChar, this.Font );

                if( size.Width > this.ClientSize.Width )
                {
                    TestChar = measureString.Substring( 0, i - 1 );
                    break;
                }
            }

            return TestChar.Length;
        }

        /// <summary>
        /// Arguments of the most recent key down; null until the first key is pressed.
        /// </summary>
        private KeyEventArgs _LastKeyEventArg;

        /// <summary>
        /// Text that reached the box without the per-key check, such as a paste or an assigned
        /// value, is tested here; cancelling keeps focus in the box until the text fits.
        /// </summary>
        protected override void OnValidating( CancelEventArgs e )
        {
            if( LimitToWidth )
            {
                if( IsTextTooLong( Text ) )
                {
                    System.Windows.Forms.MessageBox.Show( "Text is too long for this field.  All text must be visible", "Warning" );
                    e.Cancel = true;
                }
            }
            base.OnValidating( e );
        }
    }
}
