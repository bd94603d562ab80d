/*
 * Runs a list of Downloader objects as one job, either one at a time or in batches that run in
 * parallel. It then reports each result, progress and a final failure count to an
 * IMultiDownloader. Each Downloader reports back through DownloadSuccess or DownloadFailed, which
 * sort it into the completed or failed list. StartDownloading runs the queue inside a Task
 * coroutine. Invalidate stops the run and resets the object, and resumeFailedRequest or
 * retryFailedRequest run the failed list again as a new queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ObriTro
{
    public sealed class MultiDownloader : IDownloader
    {
        [SerializeField]
        private List<Downloader> m_taskQueue;                   // This contains all tasks there to be downloaded
        private IMultiDownloader m_delegate;                    // user must implement IMultiDownloader interface to get success or failure callbacks
        private Task m_task;                                    // task running the download queue
        [SerializeField]
        private bool m_idle = true;                             // if Downloader is not doing anything m_idle = true
        private List<Downloader> m_failedTask = null;           // this is a failed Task queue, when downloading fails then the respective Downloader is added into this queue
        private List<Downloader> m_completeTask = null;         // this is a completed Task queue, when downloading succeeds then the respective Downloader is added into this queue
        private int m_totalTasks;                               // totalNumber of task
        private int m_parallel_load;                            // should multiple Downloader do their job at one time, set paralelLaod to some number to avail this feature
        private MonoBehaviour m_mono = null;                    // parallel load needs StartCoroutine, in order to access user must provide its MonoBehaviour
        MultiDownloader() { }
        public MultiDownloader(List<Downloader> p_tasks, IMultiDownloader d = null)
        {
            // The caller's list is kept by reference, not copied, and the queue loop removes items
            // from it as they start, so the caller's list empties during the run.
            m_taskQueue = p_tasks;
            m_delegate = d;
            m_totalTasks = m_taskQueue.Count;
            m_task = null;
            m_parallel_load = 0;
        }
        public int TotalTask
        {
            get { return m_totalTasks; }
        }
        private void Awake()
        {
        }
        /**
         * 0 = cant load parallel, tasks are downloaded one after another.
         * if load is more than 0 then up to that many tasks are downloaded at one time, Need monobehaviour reference.
         **/
        public void SetParallelTask(int parallel_load, MonoBehaviour mono)
        {
            m_parallel_load = parallel_load;
            m_mono = mono;
        }
        public void SetDelegate(IMultiDownloader d)
        {
            m_delegate = d;
        }
        // This function starts the Outer Generic Loop, which waits for each download to complete
        // before it moves on to the next Task until all task are downloaded
        public Task StartDownloading(bool decompress = false)
        {
            // A new run starts only when both conditions hold. After a run ends, m_task still
            // holds the finished Task, so later calls return that old Task until Invalidate clears
            // it.
            if (m_idle && m_task == null)
            {
                m_idle = false;
                m_task = Task.Create(ProcessHttpTaskQueue(decompress));
            }
            return m_task;
        }
        // Invalidate it every time you try to use it, invalidation will make Downloader ready to make a new request
        public void Invalidate()
        {
            // Clearing m_idle also ends the queue loop at its next check, because both loops need
            // m_idle to be false.
            if (m_task != null) m_task.Kill();
            m_task = null;
            m_idle = true;
        }
        // It will check from falied task queue, if counting is not zero then download all elements given in the queue
        public Task resumeFailedRequest(bool decompress = false)
        {
            if (m_failedTask != null && m_failedTask.Count > 0)
            {
                if (m_task != null) m_task.Kill();
                m_task = null;
                m_idle = true;

                // Completed items and m_totalTasks are kept, so progress keeps counting from the
                // first run. For example, with 10 tasks, 7 done and 3 failed, the 3 run again
                // against a total of 10. m_failedTask is set to null so that failures in this run
                // start a fresh list.
                m_taskQueue = m_failedTask;
                m_failedTask = null;
                return StartDownloading(decompress);
            }
            return null;
        }
        // clears the completed list and downloads only the failed tasks again, counting them as the new total
        public Task retryFailedRequest(bool decompress = false)
        {
            if (m_failedTask != null && m_failedTask.Count > 0)
            {
                // Unlike resumeFailedRequest, this resets the progress figures. With 3 failed out
                // of 10, the completed list is emptied and the total becomes 3, so progress runs 0
                // to 3.
                if (m_completeTask != null) m_completeTask.Clear();
                if (m_task != null) m_task.Kill();
                m_task = null;
                m_idle = true;
                m_taskQueue = m_failedTask;
                m_failedTask = null;
                m_totalTasks = m_taskQueue.Count;
                return StartDownloading(decompress);
            }
            return null;
        }
        // Tells how many get failed, call this after async method is complete loops through AllDownloadComplete(int failedTask) where respective delegate is called
        public int GetFailedCount()
        {
            // This returns 0 when no download has failed yet, because the list is created only on
            // the first failure.
            if (m_failedTask != null)
                return m_failedTask.Count;
            return 0;
        }
        // This is the Outer Loop which operates in a single coroutine
        IEnumerator ProcessHttpTaskQueue(bool decompress = false)
        {
            if (m_parallel_load == 0)
            {
                while (m_taskQueue != null && m_taskQueue.Count > 0 && !m_idle)
                {
                    // The head of the queue is the item being downloaded. It stays in the queue
                    // until its download ends, and then it is removed.
                    Downloader downloader = m_taskQueue[0];
                    downloader.SetDelegate(this);
                    // This is called on each Downloader before it starts, including Downloaders
                    // moved back from the failed list by a retry.
                    downloader.Invalidate();
                    yield return downloader.StartDownload(decompress).UntilDone;
                    m_taskQueue.RemoveAt(0);
                    if (m_delegate != null)
                    {
                        // The counts come from the lists filled by DownloadSuccess and
                        // DownloadFailed. For example, after 4 items with 1 failure, the delegate
                        // gets (3, 1, total).
                        int done = m_completeTask != null ? m_completeTask.Count : 0;
                        int fail = m_failedTask != null ? m_failedTask.Count : 0;
                        m_delegate.DownloadProgress(done, fail, m_totalTasks);
                    }
                }
                m_idle = true;
                if (m_delegate != null)
                {
                    int fail = m_failedTask != null ? m_failedTask.Count : 0;
                    m_delegate.AllDownloadComplete(fail);
                }
            }
            else
            {
                while (m_taskQueue != null && m_taskQueue.Count > 0 && !m_idle) // This condition always iterates as long as m_taskqueue.count is greater than 0
                {
                    ParallelTasks pTask = new ParallelTasks(m_mono); //For parallel loading
                    for (int i = 0; i < m_parallel_load; ++i)   // Defining the Download downloading at one go
                    {
                        // Batches have m_parallel_load items, except the last, which takes what is
                        // left. For 5 tasks and a load of 2, the batches are 2, 2 and 1, and in
                        // the last batch the second pass of the loop skips.
                        if (m_taskQueue.Count == 0) continue;   // the queue may run out before the batch is full
                        Downloader downloader = m_taskQueue[0];
                        downloader.SetDelegate(this);
                        downloader.Invalidate();
                        // Each download's Task is only added to the ParallelTasks group here. The
                        // whole batch starts together at pTask.Start, and the next batch waits
                        // until every download in this one is done.
                        pTask.addTask(downloader.StartDownload(decompress));
                        m_taskQueue.RemoveAt(0);
                    }
                    pTask.Start(); //Start ParallelTask's coroutine method
                    yield return pTask.UntilDone; //Wait till there complete method returns true
                }
                m_idle = true;
                // In this mode, no progress call is made here. Progress comes only from
                // DownloadSuccess, so a failed download does not trigger a progress report by
                // itself.
                if (m_delegate != null)
                {
                    int fail = m_failedTask != null ? m_failedTask.Count : 0;
                    m_delegate.AllDownloadComplete(fail);
                }
            }
        }
        /// <summary>
        /// The list is created on first use, so a null list means no download has failed yet.
        /// </summary>
        void AddIntoFailedList(Downloader downloader)
        {
            if (m_failedTask == null)
                m_failedTask = new List<Downloader>();
            m_failedTask.Add(downloader);
        }
        void AddIntoCompletedList(Downloader downloader)
        {
            if (m_completeTask == null)
                m_completeTask = new List<Downloader>();
            m_completeTask.Add(downloader);
        }
        // if success then add to completed task que
        public void DownloadSuccess(Downloader downloader, WWW www, string path)
        {
            if(m_delegate != null)
            {
                // The per-file callback runs before the Downloader is added to the completed list,
                // so counts read inside it do not yet include this file.
                m_delegate.SingleDownloadSuccess(downloader, www, path);
            }
            Debug.Log("Downloading Success for file = " + downloader.GetFileName() + " At Path = " + downloader.GetCompletePath());
            AddIntoCompletedList(downloader);
            // In sequential mode, the queue loop reports progress after each item, so this check
            // avoids reporting the same item twice.
            if (m_delegate != null && m_parallel_load > 0)  // if parallelLoad is greater than zero call the DownloadProgress delegate
            {
                int done = m_completeTask != null ? m_completeTask.Count : 0;
                int fail = m_failedTask != null ? m_failedTask.Count : 0;
                m_delegate.DownloadProgress(done, fail, m_totalTasks);
            }
        }
        // if download failed add to failed task
        public void DownloadFailed(Downloader downloader, WWW www)
        {
            if (m_delegate != null)
            {
                m_delegate.SingleDownloadFailed(downloader, www);
            }
            Debug.Log("Downloading Failed for file = " + downloader.GetFileName() + " From url = " + downloader.GetUrl());
            // Only the failed list is updated here. resumeFailedRequest and retryFailedRequest
            // later take this list as their new queue.
            AddIntoFailedList(downloader);
        }
    }
}
