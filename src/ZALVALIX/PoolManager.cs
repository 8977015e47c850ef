/*
 * Holds the list of active pooled objects and sets up the Pool asset when the manager wakes.
 */
using System.Collections.Generic;

using Sirenix.OdinInspector;

using UnityEngine;

namespace ZALVALIX
{
    public class PoolManager : ManagerSingleton<PoolManager>
    {
        [ReadOnly]
        [SerializeField]
        private List<PoolEvent> _runningPools;

        public List<PoolEvent> runningPools
        {
            // Created on first read, so PoolEvent can add to it even when no list has been
            // serialized.
            get { return _runningPools ?? (_runningPools = new List<PoolEvent>()); }
            private set => _runningPools = value;
        }

        private string baseName;

        protected override void Awake()
        {
            base.Awake();
            // Runs right after the base singleton setup, before Start on this object.
            ScriptableSingleton<Pool>.Init();
        }

        private void Start()
        {
            baseName = gameObject.name;
        }

        /// <summary>
        /// The loop runs backwards because SetActive(false) fires PoolEvent.OnDisable, which
        /// removes that entry from runningPools; with three entries, index 2 goes first, and
        /// indices 0 and 1 stay valid.
        /// </summary>
        public void StopAll()
        {
            for (var i = runningPools.Count - 1; i >= 0; i--)
            {
                runningPools[i].transform.parent = transform;
                runningPools[i].gameObject.SetActive(false);
            }
        }
    }
}
