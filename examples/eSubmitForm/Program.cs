using System;
using System.Windows.Forms;

namespace Pririvia.Examples.eSubmitForm
{
    /// <summary>
    /// A caller of the e-Submit form framework: one form view, its model and rules, joined by
    /// eFormController.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainWindow());
        }
    }
}
