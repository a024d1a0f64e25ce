/*
 * Describes the GetUser reply: Result wraps a UserData holding the user record reused from the
 * registration reply, one state list per owned kind (characters, beds, lights, humidifiers,
 * heaters, items) and the server's current timestamp. Every field is a string, so flags, counts
 * and times must be parsed by the code that reads them.
 */
using System;
using Http;

namespace Http {
    public class GetUserEntity {
        [Serializable]
        public class Result {
            public UserData result;
        }


        [Serializable]
        public class UserData {
            /// <summary>
            /// Same type as the registration reply's user, so both replies describe the user
            /// identically.
            /// </summary>
            public RegistUserDataEntity.UserData user;
            public System.Collections.Generic.List<CharacterState> character;
            public System.Collections.Generic.List<BedState> bed;
            public System.Collections.Generic.List<LightState> light;
            public System.Collections.Generic.List<HumidifierState> humidifier;
            public System.Collections.Generic.List<HeaterState> heater;
            public System.Collections.Generic.List<Item> item;
            public string current_timestamp;
        }


        [Serializable]
        public class CharacterState {
            /// <summary>
            /// 召喚したキャラのuser_character_relationtable_id
            /// </summary>
            public string id;            //user_character_relationテーブルのID
            public string user_id;
            public string character_id;
            public string catch_count;     //捕獲した数を表す
            public string regist_datetime;
            public string disable;
            //eachcharDatas
            public string character_no;
            public string name;
            public string profile;
            public string point;
            public string seq;
        }

        [Serializable]
        public class BedState {
            public string id;     //識別用：DBの
            public string user_id;
            public string bed_id;
            public string is_use;     //ベットを使用しているかどうか
            public string regist_datetime;
            public string disable;
        }


        /// <summary>
        /// LightState, HumidifierState and HeaterState follow BedState's layout, differing only in
        /// the name of the catalog id field.
        /// </summary>
        [Serializable]
        public class LightState {
            public string id;
            public string user_id;
            public string light_id;
            public string is_use;
            public string regist_datetime;
            public string disable;
        }

        [Serializable]
        public class HumidifierState {
            public string id;
            public string user_id;
            public string humidifier_id;
            public string is_use;
            public string regist_datetime;
            public string disable;
        }

        [Serializable]
        public class HeaterState {
            public string id;
            public string user_id;
            public string heater_id;
            public string is_use;
            public string regist_datetime;
            public string disable;
        }


        [Serializable]
        public class Item {
            public string id;
            public string user_id;
            public string item_id;
            public string start_datetime;
            public string end_datetime;
            public string regist_datetime;
            public string disable;
            /// <summary>
            /// Each item's active window appears twice, as datetime strings and as timestamps, both
            /// held as text.
            /// </summary>
            public string start_timestamp;
            public string end_timestamp;
        }
    }
}
