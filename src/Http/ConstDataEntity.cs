/*
 * Describes the shape of the server's constants reply: Result wraps a ConstData under the field
 * result, and ConstData holds one list per catalog kind plus the share text. Every value is a
 * string, so numbers such as prices, seconds and rates have to be parsed by whoever reads them.
 */
using System;

namespace Http {


    public class ConstDataEntity {
        [Serializable]
        public class Result {
            public ConstData result;
        }

        [Serializable]
        public class ConstData {
            public System.Collections.Generic.List<Character> character;
            public System.Collections.Generic.List<Food> food;
            public System.Collections.Generic.List<Bed> bed;
            public System.Collections.Generic.List<Light> light;
            public System.Collections.Generic.List<Humidifier> humidifier;
            public System.Collections.Generic.List<Heater> heater;
            public System.Collections.Generic.List<Item> item;
            /// <summary>
            /// Text used as the body of the social share in SocialConnectManager.
            /// </summary>
            public string tweet;
        }

        [Serializable]
        public class Character {
            public string id;
            /// <summary>
            /// Kept separate from id; GetUserEntity.CharacterState carries the same character_no,
            /// name, profile and point fields.
            /// </summary>
            public string character_no;
            public string name;
            public string profile;
            public string point; //Jp
        }


        [Serializable]
        public class Food {
            public string id;
            public string name;
            public string point; //Jp
            /// <summary>
            /// Both interval and time_limit are second counts kept as text, so a value of "60"
            /// stands for one minute.
            /// </summary>
            public string interval; //second
            public string time_limit; //second
            public string rare_character_rate; //percent
        }

        [Serializable]
        public class Bed {
            public string id;
            /// <summary>
            /// Bed, Light, Humidifier and Heater all carry condition and point; Light and
            /// Humidifier add a grade and a percentage rate, Heater a grade and a duration.
            /// </summary>
            public string condition;
            public string description;
            public string point; //Jp
        }

        [Serializable]
        public class Light {
            public string id;
            public string condition;
            public string point; //Jp
            public string grade;
            public string rate; //percent
        }

        [Serializable]
        public class Humidifier {
            public string id;
            public string condition;
            public string point; //Jp
            public string grade;
            public string rate; //percent
        }

        [Serializable]
        public class Heater {
            public string id;
            public string condition;
            public string point; //Jp
            public string grade;
            public string time_limit; //second
        }

        [Serializable]
        public class Item {
            public string id;
            public string name;
            public string description;
            public string point; //Jp
            public string special_effect;
        }
    }
}
