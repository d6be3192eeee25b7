using System.Windows.Forms;
using Pririvia.FormFillerControls;

public enum DialogBoxButtonsEnum // note: can't use period or slash
{ 
	/// <summary>
	/// Implicit values: No=2, YesAndNo=3 through NoAndOk=6; YesAndCancel=9, NoAndCancel=10,
	/// OkCancel=11.
	/// </summary>
	Yes=1,No,YesAndNo,Ok,YesAndOk,NoAndOk,
	Cancel=8,YesAndCancel,NoAndCancel,OkCancel,
	None=12
};
