/*
 * Fills a news panel from a title news item, and raises events to open the news page. Load sets
 * the title, date and ID from the item. When JSON is given, Load takes the body text from it and
 * starts the LoadImage coroutine for any background URL. OpenNews first announces this panel and
 * then changes the NewsPage trigger.
 */
using PlayFab.ClientModels;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OnOpenNewsEvent : GameEvent
{
  public News News;
}

public class News : UIElement
{
  public const string CONTENT = "content";
  public const string BACKGROUND_URL = "backgroundUrl";
  public const int MAX_ATTEMPTS = 5;
  public const float RETRY_DELAY = 5f;

  public string ID;
  public Text Title;
  public Text Content;
  public Text Date;
  public Image BackgroundImage;
  public ENewsSlot Slot;
  public JSONObject Json;
  public TitleNewsItem TitleNewsItem;

  public GameObject Loading;

  public void Load(TitleNewsItem titleNewsItem, JSONObject json)
  {
    if (json != null)
    {
      Json = json;
      // The image is fetched only when the JSON names a background URL; otherwise the sprite and
      // the Loading object are left as they are.
      if (json[BACKGROUND_URL] != null)
      {
        StartCoroutine(LoadImage(json[BACKGROUND_URL].str));
      }

      if (Content != null && json[CONTENT] != null)
      {
        Content.text = json[CONTENT].str;
      }
    }
    else
    {
      // With no JSON, the body text comes from the news item itself.
      Content.text = titleNewsItem.Body;
    }

    if (Title != null)
    {
      Title.text = titleNewsItem.Title;
    }

    if (Date != null)
    {
      Date.text = titleNewsItem.Timestamp.ToShortDateString();
    }

    ID = titleNewsItem.NewsId;
    TitleNewsItem = titleNewsItem;
  }

  private IEnumerator LoadImage(string url)
  {
    WWW www = null;
    int attempts = 0;

    // Repeats the request, RETRY_DELAY seconds apart and at most MAX_ATTEMPTS times, until one
    // finishes with no error, then uses its texture. A failed request is disposed of.
    do
    {
      if (www != null)
      {
        www.Dispose();
        yield return new WaitForSeconds(RETRY_DELAY);
      }
      www = new WWW(url);
      attempts++;

      while (!www.isDone)
      {
        yield return null;
      }
    }
    while (!string.IsNullOrEmpty(www.error) && attempts < MAX_ATTEMPTS);

    // If every attempt fails, no sprite is set and Loading stays active. The sprite's pivot is its
    // bottom-left corner.
    if (BackgroundImage != null && string.IsNullOrEmpty(www.error))
    {
      BackgroundImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
      BackgroundImage.color = Color.white;
      Loading.SetActive(false);
    }
  }

  public void OpenNews()
  {
    Events.Instance.Raise(new OnOpenNewsEvent
    {
      News = this 
    });

    Events.Instance.Raise(new OnTriggerValueChangedEvent
      {
        TriggerName = "NewsPage"
      }
    );
  }
}
