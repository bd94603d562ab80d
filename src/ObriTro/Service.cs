using UnityEngine;
using System.Collections.Generic;

namespace ObriTro
{
    /// <summary>
    /// Keeps one Service component alive across scene loads and uses its GameObject to host
    /// sub-services, one component per type, tracked in a static type map. Init finds or creates
    /// the host, then adds SceneService and LocalizationService and sets the frame rate to 30. Add,
    /// Get and Remove all call Init first when no instance exists. The log is saved every sixty
    /// seconds of game time, on pause and on quit. After quit, the map is cleared and any further
    /// creation throws unless s_debug is set.
    /// </summary>
    public class Service : MonoBehaviour
    {
        protected static Service s_instance = null;
        private static GameObject s_gameObject = null;
        private float m_tLastLogSave;
        private NotificationHandler m_notification;
        /// <summary>
        /// Never reset once set, so it blocks MakeAlive for the rest of the process.
        /// </summary>
        private static bool s_appQuitting = false;
        public static bool s_debug = false;

        private static Dictionary<System.Type, object> s_serviceMap
            = new Dictionary<System.Type, object>();

        /// <summary>
        /// Reuses a Service already in the scene before spawning a new GameObject. Both statics
        /// must be set because Add attaches components to s_gameObject.
        /// </summary>
        private static void MakeAlive()
        {
            if (s_appQuitting && !s_debug)
            {
                UnityEngine.Debug.LogError(
                    "Service.MakeAlive cannot be called durring application "
                    + "termination since it will cause Service game-object "
                    + "to leak into the current scene.");

                throw new System.InvalidOperationException();
            }

            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(Service)) as Service;

                if (s_instance == null)
                {
                    UnityEngine.Debug.LogError("service spawning");
                    s_gameObject = new GameObject("Service");
                    s_instance = s_gameObject.AddComponent<Service>();
                }
                else
                {
                    s_gameObject = s_instance.gameObject;
                }
            }
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            gameObject.AddComponent<AudioListener>();

            // Starts the timer, so the first periodic save comes sixty seconds after the component
            // wakes.
            m_tLastLogSave = Time.time;
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                if (m_notification != null)
                {
                    m_notification.ReschedAllLocalNotifications();
                }

                D.SaveLog();
            }
        }

        /// <summary>
        /// The log is saved before the host is destroyed. The flag is set last so that later Init
        /// calls fail instead of creating a new host.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (m_notification != null)
            {
                m_notification.ReschedAllLocalNotifications();
            }

            D.SaveLog();
            s_serviceMap.Clear();
            Destroy(s_gameObject);
            s_appQuitting = true;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
            }
            else if (Input.GetKeyDown(KeyCode.Menu))
            {
            }

            // For example, a last save at 10s triggers the next save on the first frame after 70s.
            if (Time.time > m_tLastLogSave + 60f)
            {
                D.SaveLog();
                m_tLastLogSave = Time.time;
            }
        }

        public static void Init()
        {
            if (null != s_instance)
            {
                return;
            }

            // This must come before the Add calls, because Add calls Init again while no instance
            // is alive.
            MakeAlive();

            Add<SceneService>();
            Add<LocalizationService>();

            Application.targetFrameRate = 30;
        }

        public static bool isAlive
        {
            get
            {
                return s_instance != null;
            }
        }

        /// <summary>
        /// Adds the service on first request, so Get never returns a missing entry for a CSingleton
        /// type.
        /// </summary>
        public static T Get<T>() where T : CSingleton
        {
            Add<T>();
            return s_serviceMap[typeof(T)] as T;
        }

        /// <summary>
        /// A type that isn't in the map is ignored. Otherwise the component is destroyed before its
        /// entry is removed.
        /// </summary>
        public static void Remove<T>() where T : CSingleton
        {
            if (!isAlive)
            {
                Init();
            }

            if (s_serviceMap.ContainsKey(typeof(T)))
            {
                object o = s_serviceMap[typeof(T)];
                GameObject.Destroy(o as T);

                s_serviceMap.Remove(typeof(T));
            }
        }

        /// <summary>
        /// A type that is already present is skipped, so each type keeps exactly one component.
        /// </summary>
        public static void Add<T>() where T : CSingleton
        {
            if (!isAlive)
            {
                Init();
            }

            if (!s_serviceMap.ContainsKey(typeof(T)))
            {
                T t = s_gameObject.AddComponent<T>();

                s_serviceMap.Add(typeof(T), t);
            }
        }
    }
}
