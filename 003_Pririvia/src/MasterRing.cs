/*
 * A security ring named GlobalAdministrator whose constructor loads its token list with all ten
 * static tokens declared below. The tokens cover user lookup, user editing and group management.
 * Because the tokens are static fields, they are created before the first instance is built. Every
 * MasterRing shares the same token objects, so a token checked with Contains can match by
 * reference. Id stays at the base default of -1, and IsUserDefined stays true.
 */
namespace Pririvia {
    public class MasterRing : Framework.Security.SecurityRing {
        public MasterRing() {
            Name = "GlobalAdministrator";
            Tokens.Add(GET_USER);
            Tokens.Add(EDIT_ALL_USERS);
            Tokens.Add(ADD_USER);
            Tokens.Add(DELETE_USER);
            Tokens.Add(EDIT_GROUP_USERS);
            Tokens.Add(EDIT_GROUPS);
            Tokens.Add(ADD_GROUP);
            Tokens.Add(DELETE_GROUP);
            Tokens.Add(CAN_MANAGE_GROUP);
            Tokens.Add(EDIT_ALL_HIERARCHY_USERS);
        }

        /// <summary>
        /// The numbers are grouped by range: 100 for the lookup token, 200–240 for the user tokens
        /// and 300–330 for the group tokens.
        /// </summary>
        public static Framework.Security.ISecurityToken GET_USER = new Framework.Security.SecurityToken("GET_USER", 100);
        public static Framework.Security.ISecurityToken EDIT_ALL_USERS = new Framework.Security.SecurityToken("Edit all users", 200);
        public static Framework.Security.ISecurityToken ADD_USER = new Framework.Security.SecurityToken("Add user", 210);
        public static Framework.Security.ISecurityToken DELETE_USER = new Framework.Security.SecurityToken("Delete user", 220);
        public static Framework.Security.ISecurityToken EDIT_GROUP_USERS = new Framework.Security.SecurityToken("Edit group users", 230);
        public static Framework.Security.ISecurityToken EDIT_ALL_HIERARCHY_USERS = new Framework.Security.SecurityToken("Edit all user in hierarchy", 240);
        public static Framework.Security.ISecurityToken EDIT_GROUPS = new Framework.Security.SecurityToken("Edit groups", 300);
        public static Framework.Security.ISecurityToken ADD_GROUP = new Framework.Security.SecurityToken("Add group", 310);
        public static Framework.Security.ISecurityToken DELETE_GROUP = new Framework.Security.SecurityToken("Delete group", 320);
        public static Framework.Security.ISecurityToken CAN_MANAGE_GROUP = new Framework.Security.SecurityToken("Group may be managed", 330);        
    }
}
