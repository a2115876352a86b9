/*
 * Pages through a set of sprites with left and right buttons. It shows a 1-based page counter and
 * blocks each arrow at its end of the range.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using UnityEngine;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    internal class Concept : EMonoObject
    {
        [SerializeField] private ThreeStates_Button _btnLeft;
        [SerializeField] private ThreeStates_Button _btnRight;
        [SerializeField] private TextMesh _counter;
        [SerializeField] private SpriteRenderer _spriteContainer;
        [SerializeField] private Sprite[] _sprites;

        private int _currentPage;

        private void Start()
        {
            _btnLeft.AddEventListener(OnEventHandler);
            _btnRight.AddEventListener(OnEventHandler);

            _currentPage = 1;
            SetPage();
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case ERespond.Clicked:
                    if (sender == _btnLeft)
                    {
                        _currentPage--;
                        SetPage();
                    }
                    if (sender == _btnRight)
                    {
                        _currentPage++;
                        SetPage();
                    }
                    break;
            }
        }

        /// <summary>
        /// Example with 3 sprites on page 2: the counter reads 2/3, neither arrow is blocked and
        /// _sprites[1] is shown. An empty _sprites array fails on the index. OnEventHandler has no
        /// range check of its own, so staying within 1..Length depends on blocked arrows not
        /// sending clicks.
        /// </summary>
        private void SetPage()
        {
            _counter.text = _currentPage + "/" + _sprites.Length;

            _btnLeft.BlockBtn(_currentPage == 1);
            _btnRight.BlockBtn(_currentPage == _sprites.Length);

            _spriteContainer.sprite = _sprites[_currentPage - 1];
        }
    }
}
