/*
 * Device readiness states and scan workflow steps. waitingforArduino, start and scanning are
 * aliases that share their targets' values, so they compare equal to them.
 */
namespace CyreRel
{
    public enum State
    {
        WaitingForMotor,
        WaitingForCamera,
        Ready,
        live,
        RunningScan,
        waitingforArduino = WaitingForMotor
    }

    public enum ScanState
    {
        Init,
        Start,
        CloseLid,
        Scanning,
        off,
        tableloaded,
        waitingforstone,
        selectScn,
        deviceOn,
        Focused,
        start = Start,
        scanning = Scanning
    }
}
