/*
 * Posts a light purchase to the BuyLight URL through HttpHandler.Send, sending the user key, light
 * id, optional point and app version; CallBack sets the static _success flag and keeps the reply,
 * which callers read once the flag is true.
 */
using UnityEngine;
using System.Collections.Generic;
using Http;

namespace Http {
    public class BuyLightApi {
        public static bool _success = false;
        public static TrueOrFalseEntitiy.Result _httpCatchData = null;

        public BuyLightApi(string buy_id, string point = "") {
            _success = false;
            _httpCatchData = null;

            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("user_key", RegistUserApi._httpCatchData.result.user.user_key);
            post.Add("light_id", buy_id);
            // When no point argument is given, the field is still sent, only with an empty value.
            post.Add("point", point);
            post.Add("version", DeviceService.GetAppVersion());

            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("BuyLight");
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
