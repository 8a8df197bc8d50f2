using System.Threading;

namespace Quest.Shared.Processing
{
    /// <summary>
    /// A plain callback: aborts through its <see cref="ProcessCancel"/>; override to see the progress.
    /// </summary>
    public class CallBack : ICallBack
    {
        #region Fields

        private CancellationTokenSource m_processCancel = new CancellationTokenSource();

        #endregion

        #region Properties

        public bool IsAborted
        {
            get { return m_processCancel.IsCancellationRequested; }
        }

        public CancellationTokenSource ProcessCancel
        {
            get { return m_processCancel; }
            set { m_processCancel = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gives a plain callback where there is none.
        /// </summary>
        public static void InitCallBack(ref ICallBack callback)
        {
            if (ReferenceEquals(callback, null))
            {
                callback = new CallBack();
            }
        }

        public virtual void SendPercentCallBack(int percent)
        {
        }

        public virtual void EndProcess()
        {
        }

        #endregion
    }
}
