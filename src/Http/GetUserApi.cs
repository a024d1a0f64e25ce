/*
 * Loads the user's full state: the constructor posts the user key and app version to the GetUser
 * URL, and CallBack stores the parsed GetUserEntity reply in the static _httpCatchData and sets
 * _success for callers to poll.
 */
using UnityEngine;
using System.Collections.Generic;
using Http;

namespace Http {
    public class GetUserApi {
        public static bool _success = false;
        public static GetUserEntity.Result _httpCatchData = null;

        public GetUserApi() {
            _success = false;
            _httpCatchData = null;

            Dictionary<string, string> post = new Dictionary<string, string>();
            // Requires a successful RegistUserApi call first, since the key comes from its cached
            // reply.
            post.Add("user_key", RegistUserApi._httpCatchData.result.user.user_key);
            post.Add("version", DeviceService.GetAppVersion());
            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("GetUser");
            HttpHandler.Send<GetUserEntity.Result>(url, postDatas, CallBack);
        }

        private void CallBack(GetUserEntity.Result result) {
            _success = result == null ? false : true;
            if (_success) {
                _httpCatchData = result;
            }
        }

    }
}
