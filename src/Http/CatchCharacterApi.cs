/*
 * Reports caught characters: the constructor posts the user key, one indexed field per character
 * id and the app version to the CatchCharacter URL, and CallBack sets the static flag and reply
 * that SceneTransitionManager polls.
 */
using UnityEngine;
using System.Collections.Generic;
using Http;

namespace Http {
    public class CatchCharacterApi {
        public static bool _success = false;
        public static TrueOrFalseEntitiy.Result _httpCatchData = null;

        public CatchCharacterApi(List<string> get_chara_list) {
            _success = false;
            _httpCatchData = null;

            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("user_key", RegistUserApi._httpCatchData.result.user.user_key);
            // Ids become indexed keys in list order, e.g. ["5", "9"] gives character_id[0]=5 and
            // character_id[1]=9; an empty list sends no ids.
            for (int i = 0; i < get_chara_list.Count; i++) {
                post.Add("character_id[" + i.ToString() + "]", get_chara_list[i]);
            }
            post.Add("version", DeviceService.GetAppVersion());
            Request(post);
        }

        private void Request(Dictionary<string, string> postDatas) {
            string url = DomainData.GetApiUrl("CatchCharacter");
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
