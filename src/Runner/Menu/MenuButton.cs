/*
 * A 3D menu button whose state picks one of three textures; setting state writes the matching
 * texture onto the renderer's shared material.
 */
using DG.Tweening;
using PRIVIVEX.Interactions;
using UnityEngine;

namespace PRIVIVEX.Runner.Menu
{
    public class MenuButton : Button3D
    {
        public Texture2D lockedTexture;
        public Texture2D unlockedAndActiveTexture;
        public Texture2D unlockedAndInactiveTexture;
        
        public enum STATE
        {
            LOCKED,
            UNLOCKED_ACTIVE,
            UNLOCKED_INACTIVE,
        }

        /// <summary>
        /// The renderer is fetched on first use and cached.
        /// </summary>
        private MeshRenderer _meshRenderer;
        private MeshRenderer meshRenderer
        {
            get
            {
                if (_meshRenderer == null) { _meshRenderer = GetComponent<MeshRenderer>(); }
                return _meshRenderer;
            }
        }

        /// <summary>
        /// Defaults to LOCKED, but no texture is applied until a value is assigned through the
        /// setter.
        /// </summary>
        private STATE _state;
        public STATE state
        {
            get { return _state; }
            set
            {
                _state = value;
                switch (_state)
                {
                    case STATE.LOCKED:
                        // sharedMaterial changes the material asset itself, so every renderer
                        // using that material shows the new texture, not only this button.
                        meshRenderer.sharedMaterial.mainTexture = lockedTexture;
                        break;
                    case STATE.UNLOCKED_ACTIVE:
                        meshRenderer.sharedMaterial.mainTexture = unlockedAndActiveTexture;
                        break;
                    case STATE.UNLOCKED_INACTIVE:
                        meshRenderer.sharedMaterial.mainTexture = unlockedAndInactiveTexture;
                        break;
                    default:
                        break;
                }
            }
        }

        // Use this for initialization
        void Awake()
        {
        }

    }
}
