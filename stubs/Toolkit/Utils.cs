// Stand-in for the maker's toolkit core helpers (single instances, FX, component look-ups, random
// draws, audio, rating, version): working replacement written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OHM.UnityToolkit
{
    /// <summary>
    /// Single instance of T in the scene, set in Awake or found on first use.
    /// </summary>
    public class UniqueInstance<T> : MonoBehaviour where T : UniqueInstance<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<T>();
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
        }
    }

    /// <summary>
    /// An effect prefab: each play is a fresh clone with its particle systems playing.
    /// </summary>
    public class FX : MonoBehaviour
    {
        public FX PlayInstance(Transform at, Transform parent)
        {
            FX fx = Instantiate(this, parent);
            fx.transform.position = at.position;
            fx.gameObject.SetActive(true);
            foreach (var ps in fx.GetComponentsInChildren<ParticleSystem>(true))
                ps.Play();
            return fx;
        }
    }

    public static class ComponentsUtils
    {
        public static T GetRequiredComponent<T>(this Component c)
        {
            T result = c.GetComponent<T>();
            if (result == null)
                Debug.LogError("Missing required component " + typeof(T).Name + " on " + c.name);
            return result;
        }

        public static void GetRequiredComponentInParent<T>(Component c, out T result)
        {
            result = c.GetComponentInParent<T>();
            if (result == null)
                Debug.LogError("Missing required component " + typeof(T).Name + " in parents of " + c.name);
        }
    }

    /// <summary>
    /// The ref form of GetRequiredComponentInParent; C# cannot overload it with the out form in one class.
    /// </summary>
    public static class ComponentsExtensions
    {
        public static void GetRequiredComponentInParent<T>(this Component c, ref T result)
        {
            ComponentsUtils.GetRequiredComponentInParent(c, out result);
        }
    }

    [Serializable]
    public class RandomPoolElement<T>
    {
        public T element;
        public int weight;
    }

    public static class RandomPoolUtils
    {
        /// <summary>
        /// Weighted draw: each element's chance is its weight over the pool's total weight.
        /// </summary>
        public static T DrawElementFromPool<TElem, T>(System.Random random, List<TElem> pool) where TElem : RandomPoolElement<T>
        {
            int total = 0;
            foreach (var e in pool)
                total += Math.Max(0, e.weight);
            if (total <= 0)
                return default(T);

            int draw = random.Next(total);
            foreach (var e in pool)
            {
                draw -= Math.Max(0, e.weight);
                if (draw < 0)
                    return e.element;
            }
            return default(T);
        }
    }

    public static class RandomExtensions
    {
        public static int ListIndex(this System.Random r, int count)
        {
            return r.Next(count);
        }

        public static int ListIndex<T>(this System.Random r, IList<T> list)
        {
            return r.Next(list.Count);
        }

        /// <summary>
        /// Both bounds included.
        /// </summary>
        public static int MinMax(this System.Random r, int min, int max)
        {
            return r.Next(min, max + 1);
        }
    }

    public class AudioManager : MonoBehaviour
    {
        public bool SfxEnabled { get; private set; } = true;

        public void SetSFXEnabled(bool enabled)
        {
            SfxEnabled = enabled;
        }
    }

    public static class RatingManager
    {
        public static void TryOpenRating()
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }

    public class VersionData
    {
        public string GetVersionLongName()
        {
            return "v" + Application.version;
        }
    }

    public static class VersionUtils
    {
        public static VersionData GetVersionData()
        {
            return new VersionData();
        }
    }
}
