/*
 * Holds a user identifier typed as object, settable only within its assembly.
 */
namespace CustomClass
{
    class SystemUser
    {
        public object UserID { get; internal set; }
    }
}
