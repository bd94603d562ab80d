/*
 * A coroutine wrapped as an object that can be started, paused, resumed, killed and waited on.
 * The coroutine runs on a host MonoBehaviour; Task.Create hosts it on the TaskManager service.
 * ParallelTasks starts a group of tasks together and finishes when all of them are done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObriTro
{
    public class Task
    {
        protected MonoBehaviour m_monoClass;
        protected IEnumerator m_coroutine;
        protected bool m_running;
        protected bool m_paused;
        protected bool m_wasKilled;
        /// <summary>
        /// Counts the runs, so the stepping loop of an earlier run stops once the task restarts.
        /// </summary>
        private int m_run;

        /// <summary>
        /// True once Start has run, so a group can tell a task that was never started.
        /// </summary>
        internal bool Started { get; private set; }

        /// <summary>
        /// A task without a host runs on the TaskManager service.
        /// </summary>
        public Task() : this(Service.Get<TaskManager>())
        {
        }

        public Task(MonoBehaviour monoClass)
        {
            m_monoClass = monoClass;
        }

        public Task(MonoBehaviour monoClass, IEnumerator coroutine, bool autoStart = true)
        {
            m_monoClass = monoClass;
            m_coroutine = coroutine;
            if (autoStart && coroutine != null)
            {
                Start();
            }
        }

        /// <summary>
        /// Starts the coroutine at once on the TaskManager service.
        /// </summary>
        public static Task Create(IEnumerator coroutine)
        {
            return new Task(Service.Get<TaskManager>(), coroutine);
        }

        public virtual IEnumerator coroutine
        {
            get { return m_coroutine; }
            set { m_coroutine = value; }
        }

        public virtual MonoBehaviour monoClass
        {
            get { return m_monoClass; }
            set { m_monoClass = value; }
        }

        public virtual bool Running
        {
            get { return m_running; }
        }

        public virtual bool Paused
        {
            get { return m_paused; }
        }

        /// <summary>
        /// Each read starts a coroutine that ends once the task is no longer running; a task that
        /// was never started or has finished ends it at once.
        /// </summary>
        public virtual Coroutine UntilDone
        {
            get { return m_monoClass.StartCoroutine(StillRunning()); }
        }

        public virtual IEnumerator StillRunning()
        {
            while (m_running)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Runs the coroutine from its current position; like StartCoroutine, it steps to its first
        /// yield right away.
        /// </summary>
        public virtual void Start()
        {
            if (m_coroutine == null)
            {
                return;
            }

            Started = true;
            m_running = true;
            m_paused = false;
            m_wasKilled = false;
            m_monoClass.StartCoroutine(CallWrapper(m_coroutine, ++m_run));
        }

        public virtual void Pause()
        {
            m_paused = true;
        }

        public virtual void UnPause()
        {
            m_paused = false;
        }

        /// <summary>
        /// Stops the task; its coroutine is not stepped again.
        /// </summary>
        public virtual void Kill()
        {
            m_wasKilled = true;
            m_running = false;
            m_paused = false;
        }

        public virtual void Kill(float delayInSeconds)
        {
            m_monoClass.StartCoroutine(KillAfter(delayInSeconds));
        }

        private IEnumerator KillAfter(float delayInSeconds)
        {
            yield return new WaitForSeconds(delayInSeconds);
            Kill();
        }

        /// <summary>
        /// Steps the coroutine, handing each yielded value to the engine, and holds while paused.
        /// </summary>
        private IEnumerator CallWrapper(IEnumerator e, int run)
        {
            while (m_running && run == m_run)
            {
                if (m_paused)
                {
                    yield return null;
                }
                else if (e.MoveNext())
                {
                    yield return e.Current;
                }
                else
                {
                    m_running = false;
                }
            }
        }
    }

    /// <summary>
    /// Starts every added task that was not started yet and runs until all of them are done.
    /// </summary>
    public class ParallelTasks : Task
    {
        private List<Task> m_tasks = new List<Task>();

        public ParallelTasks(MonoBehaviour monoClass) : base(monoClass)
        {
        }

        public void addTask(Task task)
        {
            if (task != null)
            {
                m_tasks.Add(task);
            }
        }

        public override void Start()
        {
            m_coroutine = RunAll();
            base.Start();
        }

        private IEnumerator RunAll()
        {
            foreach (Task t in m_tasks)
            {
                if (!t.Started)
                {
                    t.Start();
                }
            }

            while (m_tasks.Exists(t => t.Running))
            {
                yield return null;
            }
        }
    }
}

namespace UnityExtensions
{
    public static class CoroutineExtensions
    {
        /// <summary>
        /// Starts the coroutine as a Task hosted on this MonoBehaviour.
        /// </summary>
        public static ObriTro.Task StartTask(this MonoBehaviour mono, IEnumerator coroutine)
        {
            return new ObriTro.Task(mono, coroutine);
        }
    }
}
