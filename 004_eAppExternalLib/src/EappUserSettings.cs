/*
 * Holds fixed user names and passwords as public static strings that any code can read or reassign
 * at runtime.
 */
namespace eAppExternalLib
{
    public class EappUserSettings
    {
        //Eapp specially user name and password
        public static string EappTrainingUser = "EAPPTRAINING";
        public static string EappTrainingUser_Pass = "<TRAINING_USER_PASSWORD>";

        public static string PredefinedUserA = "SAMPLEUSERA";
        public static string PredefinedUserB = "JANITOR";
        /// <summary>
        /// Follows the same _Pass suffix pairing as the training user above.
        /// </summary>
        public static string PredefinedUserA_Pass = "<PREDEFINED_USER_A_PASSWORD>";
    }       
}
