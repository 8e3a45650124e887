/*
 * Serializable shapes for takeover responses: TakeoverDto holds one account record and
 * TakeoverJson adds the flags Takeover reads.
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR {
    [Serializable]
    public class TakeoverDto {
        public int id;
        public string uid;
        public int user_id;
        public string db_name;
        public string name;
        public string password;
        public string data;
        
        public string updateDate;
        public string updateDateTime;
        public string insertDate;
        public string insertDateTime;
    }
    
    [Serializable]
    public class TakeoverJson : JsonBase{
        public TakeoverDto takeover;
        public bool exists;
        public bool isUid;
        public bool isPassword;
    }
    
}
