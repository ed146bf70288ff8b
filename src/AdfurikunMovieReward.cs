/*
 * Receives movie-reward status callbacks as a list holding a status code, a network key and a
 * message. A finished playback grants a fixed coin reward through GP and saves it. Finished,
 * failed and closed playbacks all restore portrait orientation. A close also asks the linked
 * manager object to refresh its coin display.
 */
using System.Collections;
using UnityEngine;

public class AdfurikunMovieReward : MonoBehaviour {

    const int rewardCoin = 80;
    public Transform managerObject;

    private void MovieRewardCallback(ArrayList arr)
    {
        
        // The casts expect an int followed by two strings. Another layout throws
        // InvalidCastException, and fewer than three elements throw ArgumentOutOfRangeException.
        int iKind = (int)arr[0];
        string strAdnetworkKey = (string)arr[1];
        string strMessage = (string)arr[2];
        AdfurikunMovieRewardUtility.ADF_MovieStatus kind = (AdfurikunMovieRewardUtility.ADF_MovieStatus)iKind;
        switch (kind)
        {
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PrepareSuccess:
                // アド君動画広告の受信に成功。
                 
               
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.StartPlaying:
                // アド君動画広告の再生開始。
                
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FinishedPlaying:
                // アド君動画広告の再生終了。

                Screen.orientation = ScreenOrientation.Portrait;

                // 報酬処理
                var getCoins = GP.Instance.getCoin();
                // This is a read-add-write of the stored total. For example, 120 coins becomes
                // 200, and localSave persists the new value immediately.
                GP.Instance.setCoin( getCoins + rewardCoin);
                GP.Instance.localSave();
               

                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FailedPlaying:
                // アド君動画広告の再生失敗。
                Screen.orientation = ScreenOrientation.Portrait;
                
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.AdClose:
                // アド君動画広告の再生は終了したが、強制終了した。
                Screen.orientation = ScreenOrientation.Portrait;

                
                // The coin display is refreshed only in the AdClose case, not on FinishedPlaying.
                // SendMessage uses its default options here, so Unity logs an error if no
                // component on the target has a ReloadCoin method.
                if (managerObject != null)
                {
                    managerObject.gameObject.SendMessage("ReloadCoin");
                }
                
                break;
            default:
                break;
        }

    }
}
