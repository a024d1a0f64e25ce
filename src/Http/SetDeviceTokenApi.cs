/*
 * Sends the given device token to the SetDeviceToken URL together with the user key and app
 * version; CallBack marks _success and keeps the reply in the static fields shared by all
 * instances.
 */
using UnityEngine;
using System.Collections.Generic;
using Http;

namespace Http {
    public class SetDeviceTokenApi {
        public static bool _success = false;
        public static TrueOrFalseEntitiy.Result _httpCatchData = null;

        public SetDeviceTokenApi(string device_token) {
            _success = false;
            _httpCatchData = null;

            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("user_key", RegistUserApi._httpCatchData.result.user.user_key);
            // The token is posted exactly as given, with no check for null or empty values here.
            post.Add("device_token", device_token);
            post.Add("version", DeviceService.GetAppVersion());
            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("SetDeviceToken");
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
