using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The structure for icons overlay on items
    /// </summary>
    [System.Serializable]
    public struct ItemIconsData
    {
        /// <summary>
        /// Item IDs that share this overlay icon and its hover variant.
        /// </summary>
        public System.Collections.Generic.List<int> IDs;
        public Sprite Icon;
        public Sprite HoverIcon;
    }
}
