/*
 * Describes one pooled prefab in the inspector: its key, source object and pool size.
 */
using Sirenix.OdinInspector;

using System.Text.RegularExpressions;
using UnityEngine;

namespace ZALVALIX
{
    [System.Serializable]
    public class PoolInfo
    {
        [FoldoutGroup("$Title", Expanded = true)]
        public string key;

        [FoldoutGroup("$Title", Expanded = true), ValidateInput("AutoSetName", null, InfoMessageType.Error)]
        public GameObject source;

        [FoldoutGroup("$Title", Expanded = true)]
        public int poolAmount = 10;

        private string Title
        {
            get {
                // Foldout heading: the key run through Audio.GetKey, with a space put between each
                // lower-case letter and the capital after it, so "EnemyBullet" reads "Enemy
                // Bullet"; empty while key is unset.
                return !string.IsNullOrEmpty(key) ? Regex.Replace(Audio.GetKey(key), "([a-z])([A-Z])", "$1 $2") : string.Empty;
            }
        }

        /// <summary>
        /// Fills key from the source's name only while key is empty; it always returns true, so the
        /// validator never shows an error.
        /// </summary>
        private bool AutoSetName(GameObject s)
        {
            if (string.IsNullOrEmpty(key) && source)
            {
                key = Pool.GetKey(source.name);
            }

            return true;
        }
    }
}
