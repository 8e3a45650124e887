/*
 * Holds the listeners for native movie callbacks and turns prepare results into load events. The
 * list-based callback unpacks the status, app id and error code and passes them to the typed
 * overload. Initialize stores the given list itself, so entries removed here are also removed from
 * the caller's list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.Ad {
    public class AdfurikunMovieNativeAdViewThread : MonoBehaviour {
        #region インスペクター

        #endregion

        #region 変数

        public List<IAdEvent> _iAdEventList = new List<IAdEvent>();
        #endregion

        #region プロパティ

        #endregion

        #region publicメソッド
        public void Initialize(List<IAdEvent> iAdEventList) {
            this._iAdEventList = iAdEventList;
        }
        #endregion

        #region privateメソッド

        #endregion

        #region 処理
        void MovieNativeAdViewCallback(ArrayList vars) {
            if (_iAdEventList == null || _iAdEventList.Count == 0) { return; }
            // Expects three entries: an int status that is cast to ADF_MovieStatus, then the app
            // id and the error code as strings; entries of any other type make the casts throw.
            int status = (int)vars[0];
            string appId = (string)vars[1];
            string errorCode = (string)vars[2];
            AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus stsStatus = (AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus)status;
            this.MovieNativeAdViewCallback(appId, stsStatus, errorCode);
        }
        void MovieNativeAdViewCallback(string appId, AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus status, string errorCode) {
            if (_iAdEventList == null || _iAdEventList.Count == 0) { return; }

            // Runs backwards so that dropping null entries keeps the indices valid.
            for (var i = _iAdEventList.Count - 1; 0 <= i; i--) {
                if (_iAdEventList[i] == null) {
                    _iAdEventList.RemoveAt(i);
                    continue;
                }
                if (_iAdEventList[i] == null) {
                    return;
                }
                switch (status) {
                    case AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus.PREPARE_SUCCESS:
                        _iAdEventList[i].OnAdLoaded();
                        break;
                    case AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus.PREPARE_FAILURE:
                        _iAdEventList[i].OnAdFailedToLoad();
                        break;
                    // Any other status returns at the first live listener, so no listener hears
                    // it.
                    default:
                        return;
                }
            }
        }
        #endregion
    }
}
