/*
 * Makes the object hover inside a box around its start position by tweening endlessly to random
 * points. Start turns the serialized offsets into world bounds. Move then picks a target, and
 * iTween calls Move again by name when the tween ends, after a random delay of 1 to 2 s.
 */
using UnityEngine;

public class Dragonfly : MonoBehaviour {

    private float _tChange;
    private Vector3 _startPos;
    private Vector3 _pos = Vector3.zero;
    [SerializeField] private float _minX = -0.2f;
    [SerializeField] private float _maxX = 0.2f;
    [SerializeField] private float _minY = -0.2f;
    [SerializeField] private float _maxY = 0.2f;
    [SerializeField] private float _moveSpeed = 0.2f;
    [SerializeField]private float _restTime = 0.2f;

    void Start()
    {
        _startPos = transform.position;

        // The offsets become absolute bounds. For example, a start x of 3 gives a range from 2.8
        // to 3.2.
        _minX += _startPos.x;
        _maxX += _startPos.x;
        _minY += _startPos.y;
        _maxY += _startPos.y;

        Move();
    }
    private void Move()
    {
        _pos.x = Random.Range(_minX, _maxX);
        _pos.y = Random.Range(_minY, _maxY);
        iTween.MoveTo(gameObject, iTween.Hash("position", _pos, "speed", _moveSpeed, "delay", Random.Range(1.0f, 2.0f), "oncomplete", "Move"));      
    }
}
