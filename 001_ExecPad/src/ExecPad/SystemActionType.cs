namespace ExecPad
{
    /// <summary>
    /// The system actions of the system bar.
    /// </summary>
    public enum SystemActionType
    {
        Lock,
        SwitchUser,
        Logout,
        Shutdown,
        Reboot,
        Standby,
        Hibernate
    }
}
