/*
 * Loads an animated ring texture into a serialized material and releases it when the
 * OnLoadFadeOutEnd event arrives. Start publishes the component through the static Instance and
 * registers for that event. GetTexture returns null until Load has run, and Unload clears the
 * material's reference before unloading the asset.
 */
using UnityEngine;

namespace Belletra 
{
    public class RingAnimeTexture : MonoBehaviour
    {
        public static RingAnimeTexture Instance { get; private set; }
        Texture m_texture;
        [SerializeField]
        Material m_material;

        void Start() {
            Instance = this;
            EventDispatch.RegisterInterest("OnLoadFadeOutEnd", this);
        }

        public void Load() {
            // Both support checks always run because & does not short-circuit; the _sd asset is
            // chosen only when neither HD nor RD textures are supported.
            bool isSd = !FeatureSupport.IsSupported("HD Textures") & !FeatureSupport.IsSupported("RD Textures");

            if( isSd ) {
                m_texture = Resources.Load("Gameplay/ring_perl_animated_01_sd", typeof(Texture)) as Texture;
            }else{
                m_texture = Resources.Load("Gameplay/ring_perl_animated_01", typeof(Texture)) as Texture;  
            }

            m_material.mainTexture = m_texture;
        }

        void Unload() {
            m_material.mainTexture = null;
            Resources.UnloadAsset(m_texture);
        }

        public Material GetMaterial() {
            return m_material;
        }

        public Texture GetTexture() {
            return m_texture;
        }

        void Event_OnLoadFadeOutEnd() {
            Unload();
        }
    }
}
