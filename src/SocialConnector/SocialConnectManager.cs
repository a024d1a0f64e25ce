/*
 * Shares a screenshot with the tweet text from the cached ConstantsApi reply: SNSShare captures
 * the screen, waits a frame and then a second, and calls SocialConnector.Share with the image
 * path; TakePicture and Tweet split the same two steps, so Tweet needs an earlier TakePicture.
 * ConstantsApi must have succeeded first.
 */
using UnityEngine;
using System.Collections;
using Http;

namespace SocialConnector
{
    public class SocialConnectManager : MonoBehaviour
    {
        //画像のパス
        private string imagePath
        {
            get
            {
                // Must name the same file that CaptureScreenshot writes, so both screenshot.png
                // strings have to change together.
                return Application.persistentDataPath + "/screenshot.png";
            }
        }

        //画像を保存
        public void TakePicture()
        {
            Application.CaptureScreenshot("screenshot.png");
        }

        public void Tweet()
        {
            //SocialConnectorを使いTwitterで投稿
            SocialConnector.Share(ConstantsApi._httpCatchData.result.tweet, string.Empty, this.imagePath);
        }

        //共有ボタンを押した時の処理
        public void SNSShareButton()
        {
            StartCoroutine(SNSShare());
        }

        IEnumerator SNSShare()
        {
            //スクリーンショットを撮る
            Application.CaptureScreenshot("screenshot.png");
            //1フレーム待つ
            yield return new WaitForEndOfFrame();

            string text = string.Empty;
            string URL = string.Empty;
            //投稿文を取得
            text = Http.ConstantsApi._httpCatchData.result.tweet;

            //ファイルのセーブが終わるまで待つ
            yield return new WaitForSeconds(1f);
            //SocialConnectorを使いTwitterで投稿
            SocialConnector.Share(text, URL, this.imagePath);
        }
    }
}
