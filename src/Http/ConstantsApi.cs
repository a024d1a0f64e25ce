/*
 * Fetches the constants catalog from the Constants URL; unlike the other requests it posts no
 * fields at all, not even a user key, so it does not depend on RegistUserApi. CallBack keeps the
 * parsed ConstDataEntity reply in the static _httpCatchData, which SocialConnectManager reads for
 * the share text.
 */
using UnityEngine;
using System.Collections.Generic;
using Http;

namespace Http {
    public class ConstantsApi {
        public static bool _success = false;
        public static ConstDataEntity.Result _httpCatchData = null;

        public ConstantsApi() {
            _success = false;
            _httpCatchData = null;
            Dictionary<string, string> post = new Dictionary<string, string>();
            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("Constants");
            HttpHandler.Send<ConstDataEntity.Result>(url, postDatas, CallBack);
        }

        private void CallBack(ConstDataEntity.Result result) {
            _success = result == null ? false : true;
            if (_success) {
                _httpCatchData = result;
            }
        }

    }
}
