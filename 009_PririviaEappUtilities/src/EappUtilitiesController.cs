/*
 * Overrides GetLogFile so the base always resolves the log from "eapp.log", ignoring the default
 * it is given.
 */
using Pririvia.Utilities;

namespace Pririvia.Eapp.Utilities
{
    class EappUtilitiesController : TopController
	{
        protected override string GetLogFile(string defaultLogFile)
        {
            return base.GetLogFile("eapp.log");
        }
    }
}
