// Stand-in for the WinSCP .NET assembly (WinSCPnet.dll, namespace WinSCP): operation results,
// progress arguments and the session exception that FtpService (003) uses.
using System;
using System.Collections.Generic;

namespace WinSCP
{
    public class SessionException : Exception
    {
        public SessionException(string message) : base(message) { }
        public SessionException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class OperationResultBase
    {
        internal List<SessionException> Failures { get; } = new List<SessionException>();

        public bool IsSuccess { get { return Failures.Count == 0; } }

        /// <summary>Throws the first failure of the operation, if any.</summary>
        public void Check()
        {
            if (!IsSuccess)
            {
                throw Failures[0];
            }
        }

        internal void AddFailure(string message, Exception ex)
        {
            Failures.Add(ex as SessionException ?? new SessionException(message + ": " + ex.Message, ex));
        }
    }

    public sealed class TransferOperationResult : OperationResultBase
    {
    }

    public sealed class RemovalOperationResult : OperationResultBase
    {
    }

    public sealed class FileTransferProgressEventArgs : EventArgs
    {
        /// <summary>Progress of the whole operation, 0.0 to 1.0.</summary>
        public double OverallProgress { get; internal set; }
    }

    public delegate void FileTransferProgressEventHandler(object sender, FileTransferProgressEventArgs e);
}
