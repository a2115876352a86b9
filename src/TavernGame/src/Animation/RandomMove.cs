/*
 * Makes the object wander inside a box around its start position. It picks a new random velocity
 * every 0.5 to 1.5 s, reverses a component at each edge, and clamps its position so it stays
 * inside the box.
 */
using UnityEngine;

namespace TavernGame.src.Animation
{
    class RandomMove : MonoBehaviour
    {
        [SerializeField] private float _minX = -0.2f;
        [SerializeField] private float _maxX = 0.2f;
        [SerializeField] private float _minY = -0.2f;
        [SerializeField] private float _maxY = 0.2f;
        [SerializeField] private float _moveSpeed = 0.2f;

        private float _tChange;
        private float _randomX;
        private float _randomY;
        private Vector3 _startPos;

        void Start()
        {
            _startPos = transform.position;

            // The offsets become absolute bounds. For example, a start y of 1 gives a range from
            // 0.8 to 1.2.
            _minX += _startPos.x;
            _maxX += _startPos.x;
            _minY += _startPos.y;
            _maxY += _startPos.y;
        }

        void Update()
        {
            // _tChange starts at 0, so the first frame always picks a direction.
            if (Time.time >= _tChange)
            {
                _randomX = Random.Range(-1.0f, 1.0f);
                _randomY = Random.Range(-1.0f, 1.0f);

                _tChange = Time.time + Random.Range(0.5f, 1.5f);
            }

            // Translate moves in local space by default, and each velocity component lies between
            // -1 and 1 before scaling.
            transform.Translate(new Vector3(_randomX, _randomY, 0f) * _moveSpeed * Time.deltaTime);

            // The component flips on the frame the object reaches or passes an edge, so it heads
            // back inward.
            if ((transform.position.x >= _maxX) || (transform.position.x <= _minX))
            {
                _randomX = -_randomX;
            }

            if ((transform.position.y >= _maxY) || (transform.position.y <= _minY))
            {
                _randomY = -_randomY;
            }

            Vector3 pos = transform.position;

            // Clamping undoes any overshoot from this frame's step.
            pos.x = Mathf.Clamp(transform.position.x, _minX, _maxX);
            pos.y = Mathf.Clamp(transform.position.y, _minY, _maxY);

            transform.position = pos;
        }
    }
}
