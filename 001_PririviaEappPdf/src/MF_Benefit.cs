/*
 * Snapshot of a benefit's short name and units taken from an IPlan, with CWA starting at zero.
 */
using System;



namespace Pririvia.Eapp.Pdf
{
    public class MF_Benefit
    {
        public string Type;
        public double Units;
        public double CWA = 0.0;
        
        public MF_Benefit(IPlan benefit)
        {
            Type = benefit.ShortName;
            Units = benefit.Units;
        }
    }
}
