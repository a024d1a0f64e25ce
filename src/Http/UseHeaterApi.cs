/*
 * Tells the server which heater to use by posting the user key, heater id and app version to the
 * UseHeater URL; CallBack records success and the reply in static fields that every new instance
 * clears first.
 */
using UnityEngine;
using System.Collections.Generic;
using Http;

namespace Http {
    public class UseHeaterApi {
        public static bool _success = false;
        public static TrueOrFalseEntitiy.Result _httpCatchData = null;

        public UseHeaterApi(string use_id) {
            _success = false;
            _httpCatchData = null;

            Dictionary<string, string> post = new Dictionary<string, string>();
            // Throws if RegistUserApi has not yet cached a reply, since the key is read through
            // it.
            post.Add("user_key", RegistUserApi._httpCatchData.result.user.user_key);
            post.Add("heater_id", use_id);
            post.Add("version", DeviceService.GetAppVersion());
            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("UseHeater");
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
