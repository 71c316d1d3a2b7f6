using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The news feed: the page at the content's news address, shown over the hub until closed. A
/// badge tells the player the feed has news they have not seen.
/// </summary>
public class NewsFeedController : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro _text;

    [SerializeField]
    private tk2dUIItem _closeButton;

    [SerializeField]
    private GameObject _newBadge;

    /// <summary>
    /// Whether the feed is open; closing it clears this.
    /// </summary>
    public bool isShowingNews;

    public bool IsInitilaised { get; private set; }

    public bool IsNewNews
    {
        get { return _newBadge.activeSelf; }
        set { _newBadge.SetActive(value); }
    }

    void Awake()
    {
        _closeButton.OnClick += Close;
    }

    /// <summary>
    /// Loads the page once; until it arrives the feed shows nothing.
    /// </summary>
    public void Init()
    {
        IsInitilaised = true;
        StartCoroutine(LoadPage());
    }

    public void SetNewsFeedActive(bool active)
    {
        gameObject.SetActive(active);
    }

    private IEnumerator LoadPage()
    {
        WWW www = new WWW(MainController.Instance.CMSData.NewsFeedSettings.Url);
        yield return www;

        _text.text = www.error == null ? www.text : LocalisedStrings.FindStringForKey("communication_error_message");
    }

    private void Close()
    {
        SetNewsFeedActive(false);
        isShowingNews = false;
    }
}
