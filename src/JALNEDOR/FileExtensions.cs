using System.IO;
using UnityEngine;
using System;

namespace JALNEDOR {
    public static class FileExtensions {
        private static string _basePath = string.Empty;
        public static string BasePath {
            get {
                if (string.IsNullOrEmpty(_basePath)) {
                    var identifier = string.Empty;
#if UNITY_EDITOR || UNITY_STANDALONE
                    identifier = Application.identifier.Split()[0];
#else
                    identifier = Application.identifier;
#endif
#if UNITY_ANDROID
                    using (var androidJava =
                        new AndroidJavaClass("android.os.Environment")) {
                        using (var externalFolder =
                            androidJava.CallStatic<AndroidJavaObject>(
                                "getExternalStorageDirectory")) {
                            _basePath = externalFolder.Call<string>("getPath");
                        }
                    }

                    if (string.IsNullOrEmpty(
                        _basePath)) { //external storageにアクセスできないときはpersistent data pathを利用する
                        _basePath = Application.persistentDataPath;
                    }
                    else {
                        _basePath = _basePath + "/" + Application.companyName +
                                    "/" + identifier;
                    }
#else //外部ストレージにアクセスできないときはpersistent data pathを利用する
                _basePath = Application.persistentDataPath;
#endif
                }

                return _basePath;
            }
        }

        /// <summary>
        /// ファイルを作成してStreamを返す
        /// 作れない可能性がある
        ///  ・パスが間違っている
        ///  ・パーミッション（書き込み）を許可しない
        /// </summary>
        /// <param name="path"></param>
        /// <returns>nullが返ってきたらおそらくPermission周りのミス</returns>
        /// <exception cref="System.Exception">Permission周りの問題以外だったら、例外が発生する</exception>
        public static FileStream CreateFile(string path) {
            return CreateFile(path, true);
        }

        /// <summary>
        /// ファイルを作成してStreamを返す
        /// 作れない可能性がある
        ///  ・パスが間違っている
        ///  ・パーミッション（書き込み）を許可しない
        /// </summary>
        /// <param name="path"></param>
        /// <param name="force"></param>
        /// <returns>nullが返ってきたらおそらくPermission周りのミス</returns>
        /// <exception cref="System.Exception">Permission周りの問題以外だったら、例外が発生する</exception>
        public static FileStream CreateFile(string path, bool force) {
            if (string.IsNullOrEmpty(path)) return null;
            Action<string, string, Exception> errorLog =
                (_title, _path, _exception) => {
                    //Permissionを許可してなかったときの対策
                    Debug.Log(_title + "\nPath : " + _path + "\nException : " +
                              _exception +
                              "\nパーミッションを許可していない可能性があります" +
                              "\nOtherSettingsのWriteAccessがExternal(SDCard)になっていない可能性があります");
                };

            //ファイルのパスからフォルダのパスを取得
            var directoryPath = Path.GetDirectoryName(path);
            //Directoryがなければ作る 他にまとめようがない
            if (!Directory.Exists(directoryPath)) {
                try {
                    Directory.CreateDirectory(directoryPath);
                }
                catch (Exception e) {
                    errorLog("フォルダ作成失敗", directoryPath, e);
                    return null;
                }
            }

            FileStream fileStream = null;
            //ファイルを作る
            Func<FileStream> create = () => {
                try {
                    return File.Create(path);
                }
                catch (Exception e) {
                    errorLog("ファイル作成失敗", path, e);
                    return null;
                }
            };

            //ファイルがなければ作る、あった時はオプションによって
            if (File.Exists(path)) {
                if (force) {
                    var judge = false; //ファイルが無事に削除できたかどうか
                    try {
                        File.Delete(path);
                        judge = true;
                    }
                    catch (Exception e) {
                        errorLog("ファイル削除失敗", path, e);
                    }

                    if (judge) fileStream = create();
                }
                else {
                    try {
                        fileStream = File.Open(path, FileMode.Open);
                    }
                    catch {
                        Debug.Log("ファイルオープン");
                    }
                }
            }
            else {
                fileStream = create();
            }

            return fileStream;
        }

        /// <summary>
        /// ファイルの書き込みを行う
        /// 作れない可能性がある
        ///  ・パスが間違っている
        ///  ・パーミッション（書き込み）を許可しない
        /// </summary>
        /// <param name="path"></param>
        /// <param name="text"></param>
        public static void WriteTextFile(string path, string text) {
            if (text == null) text = string.Empty;
            var p = BasePath + "/" + path;
            if (!p.Contains(".txt")) p += ".txt";
            Debug.Log("FileExtensions.WriteTextFile(string path, string text) Path : " + p);
            var fileStream = CreateFile(p);
            if (fileStream != null) {
                fileStream.Close();
                using (var stream = new StreamWriter(p, false)) {
                    for (int i = 0, max = text.Length; i < max; i++) {
                        stream.Write(text[i]);
                    }

                    stream.Close();
                }
            }
        }

        /// <summary>
        /// ファイルの読み込みを行う
        /// 避ける可能性がある
        ///  ・パスが間違っている
        ///  ・パーミッション（書き込み）を許可しない
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ReadTextFile(string path) {
            var p = BasePath + "/" + path;
            if (!p.Contains(".txt")) p += ".txt";
            Debug.Log("FileExtensions.ReadTextFile(string path) Path : " + p);
            if (File.Exists(p)) {
                var text = string.Empty;
                using (var stream = new StreamReader(p)) {
                    text = stream.ReadToEnd();
                    stream.Close();
                }

                Debug.Log(text);
                return text;
            }

            return string.Empty;
        }
    }
}
