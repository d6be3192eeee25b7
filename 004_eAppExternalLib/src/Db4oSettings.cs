/*
 * Holds a configuration password as a public static string that callers can reassign.
 */
namespace eAppExternalLib
{
    public class Db4oSettings
    {
        public static string Configure_Pass = "<CONFIGURE_PASSWORD>"; 
    }
}
