using System;
using System.Collections.Generic;
using MiniJSON;
using Rennelor.Tools.Obsatia;
using UnityEngine;

/// <summary>
/// Loads the game's content: from the content server when it has a newer copy, else the cached
/// copy, else the one bundled with the game; parsed as JSON and handed on.
/// </summary>
public class CMSLoading
{
    public void LoadCMSData(MonoBehaviour owner, Action<Dictionary<string, object>> onLoaded)
    {
        // A content update (471 at login) leaves the new address in cms_url.
        string url = PlayerPrefs.HasKey("cms_url") ? PlayerPrefs.GetString("cms_url") : Config.CmsURL;

        ObsatiaCMS.LoadData(false, url, ConfigUtils.GameVersion, owner, delegate (ObsatiaCMS.LoadDataResult remote)
        {
            if (remote.result == ObsatiaCMS.Result.Success)
            {
                MainController.Instance.GameAPI.Connector.UpdateUserContentVersion();
                onLoaded(Json.Deserialize(remote.data) as Dictionary<string, object>);
                return;
            }

            Debug.Log("CMSLoading: remote content " + remote.result + ", loading the local copy");
            ObsatiaCMS.LoadData(true, url, ConfigUtils.GameVersion, owner, delegate (ObsatiaCMS.LoadDataResult local)
            {
                onLoaded(Json.Deserialize(local.data) as Dictionary<string, object>);
            });
        });
    }
}
