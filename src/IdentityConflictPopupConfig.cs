/*
 * Immutable bundle of the conflict kind, both user names and the new user's id; the identity
 * conflict popup receives it as its show parameter, casts it back and reads every field.
 */
using Alsanor.Services.Identity;

namespace DorlaRia
{
    public class IdentityConflictPopupConfig
    {
        public readonly ConflictType ConflictType;
        public readonly string OldUserName;
        public readonly string NewUserName;
        public readonly string NewUserId;

        public IdentityConflictPopupConfig(ConflictType conflictType, string oldUserName, string newUserName, string newUserId)
        {
            this.ConflictType = conflictType;
            this.OldUserName = oldUserName;
            this.NewUserName = newUserName;
            this.NewUserId = newUserId;
        }
    }
}
