using System.Threading;

namespace Quest.Shared.Processing
{
    /// <summary>
    /// Progress and abort of a process.
    /// </summary>
    public interface ICallBack
    {
        /// <summary>
        /// Gets whether the process was aborted through <see cref="ProcessCancel"/>.
        /// </summary>
        bool IsAborted { get; }

        /// <summary>
        /// The source that aborts the process; callbacks sharing it abort together.
        /// </summary>
        CancellationTokenSource ProcessCancel { get; set; }

        void SendPercentCallBack(int percent);

        void EndProcess();
    }
}
