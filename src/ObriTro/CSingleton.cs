/*
 * Base of every service component that Service hosts on its kept-alive GameObject (one per type).
 */
using UnityEngine;

namespace ObriTro
{
    public class CSingleton : MonoBehaviour
    {
    }

    /// <summary>
    /// A CSingleton reachable by type: Instance asks Service for it, adding it on first use.
    /// </summary>
    public class CSingleton<T> : CSingleton where T : CSingleton
    {
        public static T Instance
        {
            get { return Service.Get<T>(); }
        }
    }
}
