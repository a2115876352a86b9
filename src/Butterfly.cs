/*
 * Flies a sprite along a random chain of waypoints, resting at each one, and pays gold when its
 * button is clicked. Start reads the camera passed to Init, so Init has to run first. Start builds
 * a point list whose first two entries are always the current leg, because InitPoint drops the
 * head each time a leg ends. Update interpolates along that leg by elapsed time, waits out a rest
 * period, then moves to the next leg, and destroys the object once fewer than two points remain. A
 * click adds gold to the saved profile, spawns a flying gold prefab and destroys the butterfly.
 */
using System.Collections.Generic;
using Assets.Scripts.Tavern.Scenes.GameMap;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using UnityEngine;

public class Butterfly : MonoBehaviour
{
    #region [SerializeFields]
	
    [SerializeField] private float _speed;
    [SerializeField] private SpriteRenderer _leftWing;
    [SerializeField] private SpriteRenderer _rightWing;
    [SerializeField] private ButtonWhale _btn;
    [SerializeField] private GameObject _goldPrefab;
    #endregion
    #region[Private fields]
    private List<Vector3> _points;
    private float _restTime;
    private Vector3 _startPoint;
    private float startTime;
    private float journeyLength;
    private int _gold;
    private Transform _camera;
    #endregion
    private enum FacingDirection
    {
        UP = 270,
        DOWN = 90,
        LEFT = 180,
        RIGHT = 0
    }

    /// <summary>
    /// A null wing keeps the sprites already set on both wings. The gold amount is paid out on
    /// click.
    /// </summary>
    public void Init(ref Transform camera, int gold, Sprite wing = null)
    {
        _camera = camera;
        _gold = gold;
        if (wing != null)
        {
            _leftWing.sprite = wing;
            _rightWing.sprite = wing;
        }

    }

    void Start()
    {
        _btn.AddEventListener(OnEventHandler);
        
        _points = new List<Vector3>();
        // This zero point is only a placeholder. The first InitPoint removes it, so the current
        // position becomes the start of the first leg.
        _points.Add(Vector3.zero);
        _points.Add(transform.position);

        // The integer Random.Range excludes its upper bound, so it returns 3 or 4. It is drawn
        // again on every loop check.
        for (int i = 0; i < Random.Range(3, 5); i++)
        {
            // Inner waypoints stay within 9.5 units of the camera's x. Their y is a whole number
            // from -7 to 5.
            _points.Add(new Vector3(_camera.position.x + Random.Range(-9.5f, 9.5f), Random.Range(-7, 6), 0f));
        }

        // The last waypoint is placed at y 8.5, above every inner waypoint, and up to 14 units
        // either side of the camera.
        _points.Add(new Vector3(_camera.position.x + Random.Range(-14f, 14f), 8.5f, 0f));
        InitPoint();

    }

    void Update()
    {
        // The progress fraction comes from the time since the leg started. For example, speed 2, 3
        // s elapsed and a leg 12 long give 6 / 12 = 0.5, which is halfway.
        float distCovered = (Time.time - startTime) * _speed;
        float fracJourney = distCovered / journeyLength;

        // When InitPoint has removed the second-to-last point, one point is left and the butterfly
        // is destroyed.
        if (_points.Count < 2)
        {
            Destroy(gameObject);
        }
        else if (fracJourney >= 1)
        {
            // The rest time counts down only after arrival, so the butterfly pauses at the point
            // before the next leg starts.
            _restTime -= Time.deltaTime;

            if (_restTime < 0f)
            {
                InitPoint();
            }
        }
        else
        {
            transform.position = Vector3.Lerp(_points[0], _points[1], fracJourney);
            // The rotation turns toward the leg's heading at a rate of 8 per second rather than
            // snapping to it.
            transform.rotation = Quaternion.Slerp(transform.rotation, FaceObject(new Vector2(_points[0].x, _points[0].y), new Vector2(_points[1].x, _points[1].y), FacingDirection.DOWN), Time.deltaTime * 8);
        }
    }

    /// <summary>
    /// InitPoint drops the point just reached. If a further leg exists, it picks a 1 to 2.5 s rest,
    /// restarts the clock and measures the new leg. If no leg remains, the timers are left
    /// unchanged.
    /// </summary>
    private void InitPoint()
    {
        _points.RemoveAt(0);

        if (_points.Count > 1)
        {
            _restTime = Random.Range(1f, 2.5f);
            startTime = Time.time;
            journeyLength = Vector3.Distance(_points[0], _points[1]);
        }
    }

    private static Quaternion FaceObject(Vector2 startingPosition, Vector2 targetPosition, FacingDirection facing)
    {
        // For example, a difference of (1, 0) gives 0°. Subtracting DOWN's 90 gives -90°.
        Vector2 dif = targetPosition - startingPosition;
        float angle = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
        angle -= (int)facing;
        return Quaternion.AngleAxis(angle, Vector3.forward);
    }

    protected void OnEventHandler(object sender, eSavca.Observer.ERespond e)
    {
        switch (e.Type)
        {
            case "OnClick":
                ProfileManager.Instance.CurrentProfile.Gold += _gold;
                ProfileManager.Instance.SaveProfile();
                GameObject go = Instantiate(_goldPrefab);
                // The visible width is the aspect ratio times 8. At 16:9 that is about 14.22, so
                // the gold flies to an x of about 12.22.
                float width = Screen.width * 1.0f / Screen.height * 8;
                go.GetComponent<MoveTo>().posTo = new Vector3(width - 2f, 7.3f, 0.5f);
                // The spawn point is stored relative to the camera, so the gold starts where the
                // butterfly appears on screen.
                Vector3 pos = transform.position - _camera.position;
                pos.z = 0.5f;
                go.transform.position = pos;
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }
}
