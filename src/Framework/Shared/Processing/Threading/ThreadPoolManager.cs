using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Quest.Shared.Processing.Threading
{
    /// <summary>
    /// Runs processes, each with its own callback, on a limited number of threads.
    /// </summary>
    public sealed class ThreadPoolManager<T>
    {
        #region Fields

        private readonly List<KeyValuePair<T, Action<ICallBack>>> m_processes;

        private readonly CancellationTokenSource m_cancel;

        private bool m_cancelAllIfFailOne;

        #endregion

        #region Constructors

        /// <param name="count">The number of processes expected.</param>
        /// <param name="callback">The callback whose abort aborts every process.</param>
        public ThreadPoolManager(int count, ICallBack callback)
        {
            // Called first because it may replace callback through ref, and the linked source
            // below reads callback.ProcessCancel.
            CallBack.InitCallBack(ref callback);
            m_processes = new List<KeyValuePair<T, Action<ICallBack>>>(count);
            // Linked, so cancelling the caller's token cancels every process, while cancelling
            // m_cancel leaves the caller's token untouched.
            m_cancel = CancellationTokenSource.CreateLinkedTokenSource(callback.ProcessCancel.Token);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the failure of one process aborts the others.
        /// </summary>
        public bool CancelAllIfFailOne
        {
            get { return m_cancelAllIfFailOne; }
            set { m_cancelAllIfFailOne = value; }
        }

        #endregion

        #region Methods

        public void AddProcess(T key, Action<ICallBack> process)
        {
            m_processes.Add(new KeyValuePair<T, Action<ICallBack>>(key, process));
        }

        /// <summary>
        /// Runs every process on at most <paramref name="threads"/> threads and waits for them.
        /// </summary>
        public AllCompleteEventArgs<T> Run(int threads)
        {
            Exception failure = null;
            // ForEach blocks until every process has ended, and each exception is caught inside,
            // so none escapes as an AggregateException.
            Parallel.ForEach(m_processes, new ParallelOptions { MaxDegreeOfParallelism = threads }, process =>
            {
                try
                {
                    process.Value(new CallBack { ProcessCancel = m_cancel });
                }
                catch (Exception e)
                {
                    // Only the first exception is kept; later ones are dropped.
                    Interlocked.CompareExchange(ref failure, e, null);
                    if (m_cancelAllIfFailOne)
                    {
                        m_cancel.Cancel();
                    }
                }
            });
            // Disposed only after ForEach has returned, when no process still runs with it, so the
            // instance serves a single Run.
            m_cancel.Dispose();
            return new AllCompleteEventArgs<T>(failure);
        }

        #endregion
    }
}
