using System;

namespace JALNEDOR {
    /// <summary>
    /// The user record that User/Register and User/Login return.
    /// </summary>
    [Serializable]
    public class UserDto {
        public int id;
        public string generateId;
        public string insertDate;
        public string login_bonus_get_time;
    }
}
