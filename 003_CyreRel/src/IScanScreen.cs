using System;

namespace CyreRel
{
    /// <summary>
    /// The scan screen of the WinForms program (cyreria.formscan), as Globals.currentformscan
    /// holds it: the core cannot name the form itself.
    /// </summary>
    public interface IScanScreen
    {
        int UEyeS32MemID { get; }

        void Go();

        object Invoke(Delegate method);
    }
}
