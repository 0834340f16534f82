/*
 * Holds an inspector-editable list of shader pairs, each naming an original shader and its
 * replacement.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UnityStandardAssets.Utility
{
    public class AutoMobileShaderSwitch : MonoBehaviour
    {
        [SerializeField] private ReplacementList m_ReplacementList;

        private void OnEnable()
        {
        }
 
        [Serializable]
        public class ReplacementDefinition
        {
            public Shader original;
            public Shader replacement;
        }

        [Serializable]
        public class ReplacementList
        {
            /// <summary>
            /// Starts as an empty array, so items is not null before the inspector fills it.
            /// </summary>
            public ReplacementDefinition[] items = new ReplacementDefinition[0];
        }
    }
}
