/*
 * A fade overlay driven through ISceneLoadEvent by changing a CanvasGroup's alpha. LoadFirst makes
 * it fully opaque and LoadStart fully transparent, and both activate the object and keep it across
 * scene loads. LoadEffectIn and LoadEffectOut move alpha by speed on each call and return true
 * once it reaches 0 or 1, so the caller polls them until they finish. LoadEnd then destroys the
 * overlay. The private alpha field carries the progress between calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    public class FadeCanvasGroup : MonoBehaviour, ISceneLoadEvent
    {
        [SerializeField] private CanvasGroup image;
        private float alpha;

        /// <summary>
        /// The alpha step is per call, not per second. At 0.001 a full fade takes 1000 calls, so
        /// its duration follows the caller's call rate.
        /// </summary>
        [SerializeField] private float speed = 0.001f;

        public void LoadFirst()
        {
            gameObject.SetActive(true);
            // Keeps the overlay alive through the scene switch until LoadEnd removes it.
            DontDestroyOnLoad(gameObject);
            this.alpha = this.image.alpha;
            this.alpha = 1.0f;
            this.image.alpha = this.alpha;
        }

        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            this.alpha = this.image.alpha;
            this.alpha = 0.0f;
            this.image.alpha = this.alpha;
        }

        public bool LoadEffectIn()
        {
            // Clamped to 0 on the last step. With speed 0.3 starting from 1, the value goes 0.7,
            // 0.4, 0.1, then -0.2 becomes 0 and true is returned.
            this.alpha -= this.speed;
            if (this.alpha <= 0.0f)
            {
                this.alpha = 0.0f;
                this.image.alpha = this.alpha;
                return (true);
            }
            this.image.alpha = this.alpha;
            return (false);
        }

        public bool LoadEffectOut()
        {
            // Mirrors LoadEffectIn: the value rises from 0 and is clamped at 1 on the call that
            // returns true.
            this.alpha += this.speed;
            if (this.alpha >= 1.0f)
            {
                this.alpha = 1.0f;
                this.image.alpha = this.alpha;
                return (true);
            }
            this.image.alpha = this.alpha;
            return (false);
        }

        public bool LoadEffectIdle()
        {
            return (true);
        }

        public void LoadEnd()
        {
            gameObject.SetActive(false);
            // SetActive(false) hides the overlay immediately, because Destroy only takes effect at
            // the end of the frame.
            Destroy(gameObject);
        }
    }
}
