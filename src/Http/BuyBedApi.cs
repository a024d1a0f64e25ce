/*
 * Posts a bed purchase: the constructor builds form fields and calls Request, which hands them and
 * CallBack to HttpHandler.Send for the BuyBed URL; CallBack then records in the static _success
 * and _httpCatchData fields whether a parsed reply came back, for other code to poll.
 */
using UnityEngine;
using System.Collections.Generic;
using Http;

namespace Http {
    public class BuyBedApi {
        public static bool _success = false;
        public static TrueOrFalseEntitiy.Result _httpCatchData = null;

        public BuyBedApi(string buy_id, string point = "") {
            _success = false;
            _httpCatchData = null;

            Dictionary<string, string> post = new Dictionary<string, string>();
            // Needs a prior successful RegistUserApi, whose cached reply supplies the user key.
            post.Add("user_key", RegistUserApi._httpCatchData.result.user.user_key);
            post.Add("bed_id", buy_id);
            post.Add("point", point);
            post.Add("version", DeviceService.GetAppVersion());

            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("BuyBed");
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
