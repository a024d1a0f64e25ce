/*
 * Registers the device with the server: the constructor posts device identifiers, the platform id
 * and the app version to the RegistUser URL, and CallBack keeps the parsed reply in the static
 * _httpCatchData. Every other request except ConstantsApi reads user_key from that cached reply,
 * so this call must succeed first.
 */
using System.Collections.Generic;
using Http;

namespace Http {
    public class RegistUserApi {
        public static bool _success = false;
        public static RegistUserDataEntity.Result _httpCatchData = null;

        public RegistUserApi() {
            _success = false;
            _httpCatchData = null;

            Dictionary<string, string> post = new Dictionary<string, string>();
            // Only uiid depends on DomainData._bundle; the other identifiers take no argument.
            post.Add("uiid", NativeRecieveManager.GetUiid(DomainData._bundle));
            post.Add("udid", NativeRecieveManager.GetUdid());
            post.Add("idfv", NativeRecieveManager.GetIdfv());
            post.Add("platform", DeviceService.GetPlatformId());
            post.Add("version", DeviceService.GetAppVersion());

            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("RegistUser");
            HttpHandler.Send<RegistUserDataEntity.Result>(url, postDatas, CallBack);
        }

        private void CallBack(RegistUserDataEntity.Result result) {
            _success = result == null ? false : true;
            if (_success) {
                _httpCatchData = result;
            }
        }
    }
}
