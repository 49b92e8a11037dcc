namespace Extensions
{
    /// <summary>
    /// Kind of a DebugManager message; its name is printed upper-case with the colour of the kind.
    /// </summary>
    public enum MessageType
    {
        Error,
        Warning,
        Message,
        Success,
        Debug
    }
}
