using UnityEngine;

namespace JALNEDOR {
    public partial class User {
        private const string InsertDateKey = "JALNEDOR.User.InsertDate";

        /// <summary>
        /// The date the server registered this user; kept the way GenerateId is.
        /// </summary>
        public string InsertDate {
            get { return PlayerPrefs.GetString(InsertDateKey); }

            set {
                if (string.IsNullOrEmpty(value)) {
                    PlayerPrefs.DeleteKey(InsertDateKey);
                }
                else {
                    PlayerPrefs.SetString(InsertDateKey, value);
                    PlayerPrefs.Save();
                }
            }
        }
    }
}
