using System.Collections.Generic;
using UnityEngine;

namespace ZALVALIX {
    /// <summary>Prefabs copied up front, inactive, under the PoolManager.</summary>
    public class Pool : ScriptableSingleton<Pool> {
        public List<PoolInfo> pools = new List<PoolInfo>();

        public override void OnInitialized() {
            foreach (var info in pools) {
                for (var i = 0; i < info.poolAmount; i++) {
                    var copy = Instantiate(info.source, PoolManager.instance.transform);
                    copy.SetActive(false);
                    if (copy.GetComponent<PoolEvent>() == null) copy.AddComponent<PoolEvent>();
                }
            }
        }

        public static string GetKey(string name) => Audio.GetKey(name);
    }
}
