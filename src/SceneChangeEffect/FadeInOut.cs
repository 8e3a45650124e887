/*
 * A fade overlay driven through ISceneLoadEvent by changing the alpha of a UI Image's color.
 * LoadFirst makes it fully opaque and LoadStart fully transparent, and both activate the object
 * and keep it across scene loads. LoadEffectIn and LoadEffectOut move alpha by speed on each call
 * and return true at 0 or 1, so the caller polls them until they finish. LoadEnd then destroys the
 * overlay. The cached color field carries the progress between calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    public class FadeInOut : MonoBehaviour, ISceneLoadEvent
    {
        [SerializeField] private Image image;
        private Color color;

        /// <summary>
        /// The alpha step is per call, not per second. At 0.001 a full fade takes 1000 calls, so
        /// its duration follows the caller's call rate.
        /// </summary>
        [SerializeField] private float speed = 0.001f;

        public void LoadFirst()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            // Copies the image's color so its RGB is kept and only alpha is replaced. The cached
            // copy is what later steps modify.
            this.color = this.image.color;
            this.color.a = 1.0f;
            this.image.color = this.color;
        }

        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            this.color = this.image.color;
            this.color.a = 0.0f;
            this.image.color = this.color;
        }

        public bool LoadEffectIn()
        {
            // Clamped to 0 on the last step. With speed 0.25 starting from 1, alpha goes 0.75,
            // 0.5, 0.25 and then 0 on the fourth call, which returns true.
            this.color.a -= this.speed;
            if (this.color.a <= 0.0f)
            {
                this.color.a = 0.0f;
                this.image.color = this.color;
                return (true);
            }
            this.image.color = this.color;
            return (false);
        }

        public bool LoadEffectOut()
        {
            // Mirrors LoadEffectIn: alpha rises from 0 and is clamped at 1 on the call that
            // returns true.
            this.color.a += this.speed;
            if (this.color.a >= 1.0f)
            {
                this.color.a = 1.0f;
                this.image.color = this.color;
                return (true);
            }
            this.image.color = this.color;
            return (false);
        }

        public bool LoadEffectIdle()
        {
            // There is no idle phase, so this reports done immediately.
            return (true);
        }

        public void LoadEnd()
        {
            gameObject.SetActive(false);
            // SetActive(false) hides the overlay at once, because Destroy only completes at the
            // end of the frame.
            Destroy(gameObject);
        }
    }
}
