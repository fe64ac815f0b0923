namespace CyreRel
{
    /// <summary>
    /// WaitingForMotor is 0, so a fresh State starts there.
    /// </summary>
    public enum State
    {
        WaitingForMotor,
        WaitingForCamera,
        Ready
    }

    public enum ScanState
    {
        Init,
        Start,
        CloseLid,
        Scanning
    }
}
