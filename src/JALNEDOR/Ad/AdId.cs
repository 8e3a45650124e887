/*
 * Serializable pair of per-platform ad unit ids that is filled in the inspector.
 */
using System;
using UnityEngine;

namespace JALNEDOR.Ad {
    [Serializable]
    public class AdId {

        #region インスペクター
        [SerializeField] protected string android;
        [SerializeField] protected string iOS;
        #endregion

        #region 変数

        #endregion

        #region プロパティ
        /// <summary>
        /// Returns the android value whatever the build platform.
        /// </summary>
        public string Id {
            get {
                return android;
            }
        }
        #endregion

        #region publicメソッド

        #endregion

        #region privateメソッド
        #endregion

        #region 処理

        #endregion

        #region OnEvent

        #endregion
    }
}
