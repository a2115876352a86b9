/*
 * Drives a banner that slides in from the left to show a collected item or a text notification,
 * then slides back out and clears its container. ShowPiece loads the item prefab from Resources by
 * name and picks a localized description. The three boss pieces alternate between two messages
 * using toggled flags, which ResetBossFlags clears. ShowNotification shows caller text only, on a
 * shorter schedule. Calls are not queued, so each call runs its own tweens and coroutine.
 */
using System;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;
using Object = UnityEngine.Object;
using Utils = Tavern.Common.Unity.Utils.Utils;

namespace TavernGame.SystemManagers.CollectionPiece
{
  class CollectionPieceManager : MonoBehaviour
  {
    #region editor variables
    [SerializeField] private TextMesh _descriptionMess;
    [SerializeField] private Transform _itemContainer;
    #endregion

    #region internal variables
    private Vector3 _posHide = Vector3.zero;
    private Vector3 _posShow = Vector3.zero;

    /// <summary>
    /// Each flag flips on every ShowPiece for that boss, so odd-numbered appearances show the first
    /// message and even-numbered ones the second until ResetBossFlags is called.
    /// </summary>
    private bool _boss1Flag;
    private bool _boss2Flag;
    private bool _boss3Flag;
    #endregion

    public void ResetBossFlags()
    {
      _boss1Flag = false;
      _boss2Flag = false;
      _boss3Flag = false;
    }

    #region Mono

    /// <summary>
    /// Sets the text to sort in GuiElements at order 2 with an initial localized description, then
    /// positions the banner off-screen and listens for resizes.
    /// </summary>
    private void Start()
    {
      _descriptionMess.GetComponent<Renderer>().sortingLayerName = "GuiElements";
      _descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
      _descriptionMess.text = _descriptionMess.text =
        StringUtil.WordWrap(LocalizatorManager.Instance.GetString(78), 999);
      _descriptionMess.GetComponent<Assets.Scripts.Common.Unity.Utils.TextBounds>().ResetAndRecalculate();

      GameStream.AddEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
      SetPosValuesByScreen();
      transform.position = _posHide;
    }

    private void OnDestroy()
    {
      GameStream.RemoveEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
    }

    private void OnStreamEvent(BaseEvent e)
    {
      var evType = (GameStreamEvent)e.Type;

      switch (evType)
      {
        case GameStreamEvent.OnScreenResize:
          SetPosValuesByScreen();
          break;
      }
    }

    /// <summary>
    /// Left-side counterpart of the achievement banner layout with x = width / height * 8. At
    /// 1920x1080, x is about 14.22, so the banner hides at -17.22 and shows at -8.47. The banner is
    /// also snapped to the hidden position.
    /// </summary>
    private void SetPosValuesByScreen()
    {
      float x = Screen.width * 1f / Screen.height * 8f;
      _posHide = new Vector3(-x - 3, 4.3f, 0);
      _posShow = new Vector3(-x + 5.75f, 4.3f, 0);
      transform.localPosition = _posHide;
    }

    #endregion

    public void ShowPiece(string pieceName)
    {
      // Loads the prefab at LevelProgressBar/Collections/<pieceName> from a Resources folder, so
      // the piece name must match an asset name there.
      var pieceFab = (GameObject) Object.Instantiate(Resources.Load("LevelProgressBar/Collections/" + pieceName));
      pieceFab.transform.parent = _itemContainer;
      pieceFab.transform.localEulerAngles = pieceFab.transform.localPosition = Vector3.zero;
      // Doubles the prefab's own scale instead of resetting it to one.
      pieceFab.transform.localScale *= 2;

      Main.SoundManager.PlaySound(SystemSoundsCollection.GetCollectionPiece);

      switch (pieceName)
      {
        case "skamya":
          _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(349), 999);
          break;
        case "boss1":
          // Only boss1 also broadcasts APathScan on the game stream.
          GameStream.DispatchEvent(GameStreamEvent.APathScan);
          _boss1Flag = !_boss1Flag;
          if(_boss1Flag)
            _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(352), 999);
          else
            _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(353), 999);
          break;
        case "boss2":
          _boss2Flag = !_boss2Flag;
          if (_boss2Flag)
            _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(354), 999);
          else
            _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(355), 999);
          break;
        case "boss3":
          _boss3Flag = !_boss3Flag;
          if (_boss3Flag)
            _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(356), 999);
          else
            _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(357), 999);
          break;
        // Any other piece gets a generic string wrapped at width 33 instead of 999.
        default:
          _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(358), 33);
          break;
      }
      
      _descriptionMess.GetComponent<Assets.Scripts.Common.Unity.Utils.TextBounds>().ResetAndRecalculate();
      // Slides in over 1 s; once Utils.SecondsMethod(5, ...) invokes its callback, the banner
      // slides out over 1 s and clears the shown prefab on completion.
      iTween.MoveTo(gameObject,
        iTween.Hash("position", _posShow, "time", 1.0f, "easetype", iTween.EaseType.easeOutSine));
      StartCoroutine(Utils.SecondsMethod(5, () => { iTween.MoveTo(gameObject,
        iTween.Hash("position", _posHide, "time", 1.0f, "easetype", iTween.EaseType.easeInSine,
                    "oncomplete",
                    new Action<System.Object>((object xx) => { Utils.ClearContainer(_itemContainer); })));
      }));
    }

    /// <summary>
    /// Shows the given text itself rather than a localization key and instantiates nothing, though
    /// clearing _itemContainer on hide still removes any piece left by ShowPiece.
    /// </summary>
    public void ShowNotification(string pieceName)
    {
      _descriptionMess.text = StringUtil.WordWrap(pieceName, 33);
      _descriptionMess.GetComponent<Assets.Scripts.Common.Unity.Utils.TextBounds>().ResetAndRecalculate();

      Main.SoundManager.PlaySound(SystemSoundsCollection.GetCollectionPiece);

      iTween.MoveTo(gameObject, iTween.Hash("position", _posShow, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine));
      // Shorter cycle than ShowPiece: 0.5 s in, a SecondsMethod(3, ...) delay, then 0.25 s out.
      StartCoroutine(Utils.SecondsMethod(3, () =>
      {
        iTween.MoveTo(gameObject, iTween.Hash("position", _posHide, "time", 0.25f, "easetype", iTween.EaseType.easeInSine,
                                              "oncomplete",
                                              new Action<object>((object xx) =>
                                              {
                                                Utils.ClearContainer(_itemContainer);
                                              })));
      }));
    }
  }
}
