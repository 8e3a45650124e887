using UnityEngine;
using UnityEngine.UI;

namespace SceneChangeEffect
{
    public class FadeCanvasGroup : MonoBehaviour, ISceneLoadEvent
    {
        [SerializeField] private CanvasGroup image;
        private float color;

        /// <summary>
        /// Alpha moves by this amount per call, so with 0.001 a full fade takes 1000 calls.
        /// </summary>
        [SerializeField] private float speed = 0.001f;

        public void LoadFirst()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            // The current alpha is overwritten immediately: LoadFirst always starts from fully
            // opaque.
            this.color = this.image.alpha;
            this.color = 1.0f;
            this.image.alpha = this.color;
        }

        public void LoadStart()
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            // LoadStart always starts from fully transparent, ready to fade out to opaque.
            this.color = this.image.alpha;
            this.color = 0.0f;
            this.image.alpha = this.color;
        }

        public bool LoadEffectIn()
        {
            // Returns true once alpha reaches 0, clamping any undershoot so the final value is
            // exactly 0.
            this.color -= this.speed;
            if (this.color <= 0.0f)
            {
                this.color = 0.0f;
                this.image.alpha = this.color;
                return (true);
            }
            this.image.alpha = this.color;
            return (false);
        }

        public bool LoadEffectOut()
        {
            // Returns true once alpha reaches 1, clamping any overshoot.
            this.color += this.speed;
            if (this.color >= 1.0f)
            {
                this.color = 1.0f;
                this.image.alpha = this.color;
                return (true);
            }
            this.image.alpha = this.color;
            return (false);
        }

        public bool LoadEffectIdle()
        {
            return (true);
        }

        /// <summary>
        /// Called once the transition is done; the overlay survived the scene load through
        /// DontDestroyOnLoad and is removed here.
        /// </summary>
        public void LoadEnd()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
