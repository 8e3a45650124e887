/*
 * Static helpers for GameObjects: instantiating a prefab from Resources, tearing an object down,
 * and cloning one with its local transform. The one-argument Destroy forwards to the timed
 * overload with zero delay, and Clone<T> calls Clone and then looks up a component on the copy.
 */
using UnityEngine;

namespace JALNEDOR {
    public static class GameObjectExtensions {
        /// <summary>
        /// 指定したResources内のパスからプレハブを読み込んで、インスタンス化して返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static GameObject CreateFromResources(string path) {
            Object obj = Resources.Load(path);
            GameObject gameObject = Object.Instantiate(obj) as GameObject;
            // Instantiate appends "(Clone)" to the name, so copying the asset's name back gives
            // "Enemy" rather than "Enemy(Clone)".
            gameObject.name = obj.name;
            return gameObject;
        }

        /// <summary>
        /// GameObjectを破棄する
        /// </summary>
        /// <param name="gameObject"></param>
        public static void Destroy(this GameObject gameObject) {
            gameObject.Destroy(0);
        }

        /// <summary>
        /// GameObjectを破棄する
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="time"></param>
        public static void Destroy(this GameObject gameObject, float time) {
            // Unity's overloaded == also treats an already destroyed object as null, so repeated
            // calls return here.
            if (gameObject == null) return;
            // Outside Play mode the method does nothing and the object is left untouched.
            if (Application.isPlaying) {
                // Object.Destroy is deferred, so the object is hidden, renamed, detached and
                // shrunk right away and neither shows nor follows its old parent until it is
                // really gone.
                gameObject.SetActive(false);
                gameObject.name = "__DestroyGameObject";
                gameObject.transform.parent = null;
                gameObject.transform.localScale = Vector3.zero;
                gameObject.transform.localPosition = Vector3.zero;
                if (gameObject != null && gameObject.GetComponent<Renderer>() != null &&
                    gameObject.GetComponent<Renderer>().material != null) {
                    // Clearing the texture and material drops this renderer's references to them
                    // before destruction; the copy that reading material made is destroyed too.
                    gameObject.GetComponent<Renderer>().material.mainTexture = null;
                    Object.Destroy(gameObject.GetComponent<Renderer>().material);
                    gameObject.GetComponent<Renderer>().material = null;
                }

                Object.Destroy(gameObject, time);
            }
        }

        /// <summary>
        /// GameObjectをクローンして、ローカルのtransform状態をコピーして返す
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="active">クローン作成時点でActiveにするか、非Activeにするか</param>
        /// <param name="parent">親を指定できる</param>
        /// <returns></returns>
        public static GameObject Clone(this GameObject gameObject, bool? active = null,
            Transform parent = null) {
            if (gameObject == null) return null;
            GameObject target = Object.Instantiate(gameObject);
            target.name = gameObject.name;
            if (parent == null) {
                // With no parent given, the clone joins the original's parent; false keeps local
                // values instead of preserving world position.
                target.transform.SetParent(gameObject.transform.parent, false);
            }
            else {
                target.transform.SetParent(parent.transform, false);
            }

            // Local position, scale and rotation are copied so the clone matches the original's
            // local pose under whichever parent it got.
            target.transform.localPosition = gameObject.transform.localPosition;
            target.transform.localScale = gameObject.transform.localScale;
            target.transform.localRotation = gameObject.transform.localRotation;
            // A null active leaves the clone with the active state Instantiate copied from the
            // original.
            if (active != null) target.SetActive(active.Value);
            return target;
        }

        /// <summary>
        /// GameObjectをクローンして、コンポーネントを返す
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="active">クローン作成時点でActiveにするか、非Activeにするか</param>
        /// <param name="parent">親を指定できる</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T Clone<T>(this GameObject gameObject, bool? active = null,
            Transform parent = null) where T : class {
            if (gameObject == null) return null;
            var target = gameObject.Clone(active, parent);
            return target.GetComponent<T>();
        }
    }
}
