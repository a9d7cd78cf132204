/*
 * Slides a row of news panels horizontally and advances to the next panel after a fixed idle time
 * by selecting and clicking its button. Translate moves Content in a coroutine and clears _canMove
 * while it runs, which keeps Update's timer reset until the slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewsCarrousel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  [SerializeField]
  private float _defaultMoveTimer = 5;
  public List<UIButton> Buttons;
  public RectTransform Content;

  private float _moveTimer;
  private bool _canMove = true;
  private int _newsIndex = 0;
  private Coroutine _translateCoroutine;

  private float _destination;

  private List<News> _news = new List<News>();
  int _newsCount = 0;

  private void Awake()
  {
    _moveTimer = _defaultMoveTimer;
    _news.AddRange(GetComponentsInChildren<News>());
  }

  public void OnPointerEnter(PointerEventData e)
  {
  }

  public void OnPointerExit(PointerEventData e)
  {
  }

  private void Update()
  {
    _moveTimer -= Time.deltaTime;

    if (!_canMove)
    {
      _moveTimer = _defaultMoveTimer;
    }
    else if (_moveTimer < 0)
    {
      // Wraps to 0 after the last panel or the last loaded item. With 5 panels and 3 loaded, index
      // 2 gives 0 and index 1 gives 2.
      Buttons[_newsIndex + 1 >= _news.Count || _newsCount - 1 == _newsIndex ? 0 : _newsIndex + 1].Select();
      Buttons[_newsIndex + 1 >= _news.Count || _newsCount - 1 == _newsIndex ? 0 : _newsIndex + 1].OnClick.Invoke();

      _moveTimer = _defaultMoveTimer;
    }
  }

  public void TranslateCarrousel(int index)
  {
    TranslateCarrousel(index, 1, true);
  }

  public void TranslateCarrousel(int index, float time = 1, bool force = false)
  {
    // A new call interrupts a running slide by snapping Content to the old destination. The new
    // offset is then measured from there.
    if (_canMove || force)
    {
      if (_translateCoroutine != null)
      {
        StopCoroutine(_translateCoroutine);
        _canMove = true;
        Content.position = new Vector3(_destination, Content.position.y, Content.position.z);
      }
      
      _translateCoroutine = StartCoroutine(Translate(_newsIndex, index, time));
      _newsIndex = index;
    }
  }

  private IEnumerator Translate(int originIndex, int targetIndex, float timer)
  {
    // Offset that brings the target panel to where the origin panel is. With origin x 0, target x
    // 400 and Content x 100, this gives 0 - 400 + 100 = -300.
    _destination = _news[originIndex].transform.position.x - _news[targetIndex].transform.position.x + Content.position.x;

    _canMove = false;

    float time = timer;
    while (time >= 0)
    {
      // The factor is the elapsed seconds, clamped to 1 by Lerp and applied from the current
      // position each frame, so the motion eases out.
      Content.position = new Vector3(Mathf.Lerp(Content.position.x, _destination, timer - time), Content.position.y, Content.position.z);
      time -= Time.deltaTime;
      yield return null;
    }

    Content.position = new Vector3(_destination, Content.position.y, Content.position.z);
    _canMove = true;
  }

  public void Load(PlayFab.ClientModels.TitleNewsItem titleNewsItem, JSONObject json, int index)
  {
    _news[index].Load(titleNewsItem, json);

    // Buttons are shown in call order, whatever the index.
    Buttons[_newsCount].gameObject.SetActive(true);
    
    _newsCount++;
  }

  public void OpenNews()
  {
    _news[_newsIndex].OpenNews();
  }
}
