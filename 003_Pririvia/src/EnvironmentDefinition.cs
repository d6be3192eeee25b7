/*
 * Republishes the framework's environment and company values as public static fields, so callers
 * can read them without an instance.
 */
using System;
using Pririvia.Framework;
using Pririvia.Framework.Logging;
using Pririvia.Framework.Security;
using Pririvia.Framework.Settings;


    namespace Pririvia
    {
        public class EnvironmentDefinition
        {
            public EnvironmentDefinition(){}
            /// <summary>
            /// These initializers run once, when the type is first initialized.
            /// </summary>
            public static EnvironmentEnumeration Environment = Pririvia.Framework.Environment.EnvironmentEnumeration;
            public static CompanyEnumeration Company = Pririvia.Framework.Environment.CompanyEnumeration;
               
           
        }
    }
