// Stand-in for the maker's object pooling toolkit: working replacement written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace OHM.UnityToolkit.Pooling
{
    /// <summary>
    /// Released instances wait, inactive, for the next InstantiatePrefab of the same prefab.
    /// </summary>
    public static class PoolsManager
    {
        private static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
        private static readonly Dictionary<GameObject, List<GameObject>> free = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

        public static T InstantiatePrefab<T>(T prefab, Transform parent) where T : Component
        {
            T instance = Reuse(prefab);
            if (instance == null)
            {
                instance = Object.Instantiate(prefab, parent);
                prefabOf[instance.gameObject] = prefab.gameObject;
            }
            else
            {
                instance.transform.SetParent(parent, false);
                instance.transform.localPosition = prefab.transform.localPosition;
                instance.transform.localRotation = prefab.transform.localRotation;
            }
            instance.gameObject.SetActive(true);
            return instance;
        }

        public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 localPosition, Quaternion localRotation) where T : Component
        {
            T instance = InstantiatePrefab(prefab, parent);
            instance.transform.localPosition = localPosition;
            instance.transform.localRotation = localRotation;
            return instance;
        }

        /// <summary>
        /// Keeps a pooled object for reuse; destroys one that did not come from the pool.
        /// </summary>
        public static void ReleaseObject(GameObject obj)
        {
            if (!prefabOf.TryGetValue(obj, out var prefab))
            {
                Object.Destroy(obj);
                return;
            }
            obj.SetActive(false);
            if (!free.TryGetValue(prefab, out var list))
                free[prefab] = list = new List<GameObject>();
            if (!list.Contains(obj))
                list.Add(obj);
        }

        private static T Reuse<T>(T prefab) where T : Component
        {
            if (!free.TryGetValue(prefab.gameObject, out var list))
                return null;
            while (list.Count > 0)
            {
                var obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (obj != null)
                    return obj.GetComponent<T>();
                prefabOf.Remove(obj);
            }
            return null;
        }
    }
}
