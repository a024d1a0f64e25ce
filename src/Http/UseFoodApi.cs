/*
 * Reports use of a food: the constructor posts the user key, food id, an optional point and app
 * version to the UseFood URL, and CallBack stores whether a parsed reply arrived in the static
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;
using Http;

namespace Http {
    public class UseFoodApi {
        public static bool _success = false;
        public static TrueOrFalseEntitiy.Result _httpCatchData = null;

        public UseFoodApi(string food_id, string point = "") {
            _success = false;
            _httpCatchData = null;

            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("user_key", RegistUserApi._httpCatchData.result.user.user_key);
            post.Add("food_id", food_id);
            // Unlike the bed, light, humidifier and heater use calls, this one carries a point
            // field, empty when the argument is omitted.
            post.Add("point", point);
            post.Add("version", DeviceService.GetAppVersion());
            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("UseFood");
            HttpHandler.Send<TrueOrFalseEntitiy.Result>(url, postDatas, CallBack);
        }

        private void CallBack(TrueOrFalseEntitiy.Result result) {
            _success = result == null ? false : true;
            if (_success) {
                _httpCatchData = result;
            }
        }

    }
}
