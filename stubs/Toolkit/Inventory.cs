// Stand-in for the maker's inventory toolkit (typed counts and rewards): working replacement
// written from the game's calls. Kept as lists of entries so JsonUtility saves and loads it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OHM.UnityToolkit.Inventory
{
    [Serializable]
    public class TransactionUnit<T>
    {
        public T type;
        public int count;

        public TransactionUnit(T type, int count)
        {
            this.type = type;
            this.count = count;
        }
    }

    [Serializable]
    public class TransactionUnitList<TU>
    {
        public List<TU> content = new List<TU>();
    }

    /// <summary>
    /// Counts by type; types are matched by Equals, so a type built anew finds the same count.
    /// </summary>
    [Serializable]
    public class Inventory<T> : IEnumerable<KeyValuePair<T, int>>
    {
        [SerializeField]
        private List<TransactionUnit<T>> content = new List<TransactionUnit<T>>();

        private TransactionUnit<T> Find(T type)
        {
            return content.Find(u => EqualityComparer<T>.Default.Equals(u.type, type));
        }

        public int GetCount(T type)
        {
            var unit = Find(type);
            return unit != null ? unit.count : 0;
        }

        public void SetCount(T type, int count)
        {
            var unit = Find(type);
            if (unit != null)
                unit.count = count;
            else
                content.Add(new TransactionUnit<T>(type, count));
        }

        public void Add(T type, int count)
        {
            SetCount(type, GetCount(type) + count);
        }

        public void AddRewards<TU>(TransactionUnitList<TU> rewards) where TU : TransactionUnit<T>
        {
            foreach (var reward in rewards.content)
                Add(reward.type, reward.count);
        }

        public IEnumerator<KeyValuePair<T, int>> GetEnumerator()
        {
            foreach (var unit in content)
                yield return new KeyValuePair<T, int>(unit.type, unit.count);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A type made of a category and a string id (empty when the category needs none).
    /// </summary>
    [Serializable]
    public class TUTypeStrId<TCat>
    {
        public TCat category;
        public string id;

        public TUTypeStrId(TCat category, string id = "")
        {
            this.category = category;
            this.id = id;
        }

        public override bool Equals(object obj)
        {
            return obj is TUTypeStrId<TCat> other && EqualityComparer<TCat>.Default.Equals(category, other.category) && (id ?? "") == (other.id ?? "");
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(category, id ?? "");
        }
    }
}
