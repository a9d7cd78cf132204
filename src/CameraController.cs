/*
 * Drives a set of cameras from one controller: scripted moves, mouse drag with momentum, and pinch
 * or scripted zoom, all kept inside rectangular map limits. Scripted moves pass from Move to
 * CallMove to MoveToPosition, each a coroutine step, and every camera in Cameras receives each
 * computed position. While a scripted move runs, Update ignores mouse drag, and a forced move sets
 * a lock so later moves are dropped until Unlock clears it. Limits and camera depth are loaded
 * when the map visuals are ready, so moves made before that clamp against a zero rectangle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoSingleton<CameraController>
{

	/// <summary>
	/// Handle of the running MoveToPosition coroutine; while it is set Update skips dragging, and
	/// CallMove stops it before starting a new one so only the latest move runs.
	/// </summary>
	private Coroutine _moveToPosition;
	/// <summary>
	/// Set only by a forced move; while true, CallMove drops, rather than queues, any other move
	/// that finishes its delay.
	/// </summary>
	private bool _locked;
	/// <summary>
	/// Arguments of one scripted move carried through CallMove and MoveToPosition; Origin is taken
	/// when Move is called, before any delay.
	/// </summary>
	private struct MoveInfo
	{
		public Vector3 Origin;
		public Vector3 Target;
		public float DelayMove;
		public float MaxTime;
		public bool Force;
	}
	/// <summary>
	/// When true, the zoom coroutine, the Move overloads and team centring do nothing, but a
	/// ShakeMove still moves the camera.
	/// </summary>
	public bool FreezeMovement { get; set; }
	/// <summary>
	/// Mouse position on the previous drag frame, used to get the per-frame drag delta.
	/// </summary>
	private Vector3 _dragCamera = Vector3.zero;
	/// <summary>
	/// Current drag velocity, sent to each camera as a relative move every frame until it decays to
	/// near zero.
	/// </summary>
	private Vector3 _lastMove = Vector3.zero;

	public List<CameraMovement> Cameras = new List<CameraMovement>();

	/// <summary>
	/// Limit rectangle: [0] holds the minimum x and maximum y, [1] the maximum x and minimum y, as
	/// the clamps in MoveToPosition and Update read them.
	/// </summary>
	private Vector2[] _cameraLimits = new Vector2[2];

	protected override void Init()
	{

        // Each CameraMovement must be initialised here before any zoom call, since zooming reads
        // its camera and base size.
        foreach (CameraMovement c in Cameras)
        {
            c.Init();
        }
    }

    private void OnEnable()
    {
        Events.Instance.AddListener<OnMapVisualReadyEvent>(HandleOnMapVisualReadyEvent);
	}

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnMapVisualReadyEvent>(HandleOnMapVisualReadyEvent);
    }

    private void HandleOnMapVisualReadyEvent(OnMapVisualReadyEvent e)
    {
        // A fresh array, so on a map with fewer than two limits both corners fall back to zero.
        _cameraLimits = new Vector2[2];
        if (MonoSingleton<MapCreator>.Instance.CameraLimits.Count >= 2)
        {
            _cameraLimits[0] = MonoSingleton<MapCreator>.Instance.CameraLimits[0];
            _cameraLimits[1] = MonoSingleton<MapCreator>.Instance.CameraLimits[1];
        }
        else
        {
            Debug.LogError("Camera limits are not set. Setting to zero by default");
            _cameraLimits[0] = Vector3.zero;
            _cameraLimits[1] = Vector3.zero;
        }
		if (MapCreator.TileMap != null)
		{
            foreach (CameraMovement c in Cameras)
            {
                // Pushes each camera back along z by the map's first dimension plus one, times
                // TilePosition.LayerNumber; e.g. 10 rows with LayerNumber 2 gives z = -22.
                c.transform.localPosition = new Vector3(c.transform.localPosition.x, c.transform.localPosition.y, (MapCreator.TileMap.GetLength(0) + 1) * TilePosition.LayerNumber * -1);
            }
        }
    }

	/// <summary>
	/// info[0] is the zoom amount (positive enlarges the orthographic size, negative shrinks it)
	/// and info[1] the delay in seconds; FreezeMovement is checked before the delay, not after it.
	/// </summary>
	IEnumerator Zoom(float[] info)
    {
        if (!FreezeMovement)
        {
            yield return new WaitForSeconds(info[1]);

            foreach (CameraMovement camera in Cameras)
            {
                camera.UpdateCameraZoom(info[0]);
            }
        }
    }

    /// <summary>
    /// Zooming in is zooming out by the negated amount.
    /// </summary>
    public void InstantZoomIn(float zoomValue = 0.5f)
    {
        InstantZoomOut(-zoomValue);
    }
    public void InstantZoomOut(float zoomValue = 0.5f)
    {
        foreach (CameraMovement c in Cameras)
        {
            c.InstantCameraZoom(zoomValue);
        }
    }
    public void SmoothZoomIn(float zoomValue = 0.5f, float duration = 0.5f)
    {
        SmoothZoomOut(-zoomValue, duration);
    }
    public void SmoothZoomOut(float zoomValue = 0.5f, float duration = 0.5f)
    {
        foreach (CameraMovement c in Cameras)
        {
            c.SmoothUpdateCameraZoom(zoomValue, duration);
        }
    }

    /// <summary>
    /// Negates the amount so the same Zoom coroutine narrows the view.
    /// </summary>
    public void ZoomIn(float zoomValue = 0.5f, float delay = 0)
	{
		float[] info = new[] { -zoomValue, delay };
        StartCoroutine(Zoom(info));
	}

	public void ZoomOut(float zoomValue = 0.5f, float delay = 0)
	{
        float[] info = new[] { zoomValue, delay };
        StartCoroutine(Zoom(info));
	}

	public void ResetZoom()
    {
        foreach (CameraMovement c in Cameras)
        {
            c.ResetCameraZoom();
        }
    }

    /// <summary>
    /// x and y are a velocity in units per second, scaled by frame time and applied to the
    /// controller's own transform rather than to the cameras.
    /// </summary>
    public void Move(float x, float y)
    {
        if(!FreezeMovement)
            transform.Translate(new Vector3(x, y) * Time.deltaTime);
    }
    
	public void Move(TilePosition pos, float time = 1.0f, float delay = 0f, bool force = false)
	{

        if (!FreezeMovement)
        {
            // Targets the world position of the tile's transform.
            Move(Singleton<Game>.Instance.GetTile(pos.x, pos.y).transform.position, time, delay, force);
        }
	}

	public void Move(Vector3 position, float time = 1.0f, float delay = 0f, bool force = false, bool shake = false)
	{

        // A shake bypasses FreezeMovement so effects still play while player-driven movement is
        // frozen.
        if (!FreezeMovement || shake)
        {
            MoveInfo info = new MoveInfo
            {
                Origin = transform.position,
                Target = position,
                MaxTime = time,
                DelayMove = delay,
                Force = force
            };

            StartCoroutine(CallMove(info));
        }
	}

    public void ShakeMove(Vector3 position, float time = 1.0f, float delay = 0f, bool force = false)
    {
        
        Move(position, time, delay, force, true);
    }

	/// <summary>
	/// The average covers the team's members plus every unit in Game.Units, so a member of
	/// Game.Units is counted twice; with an empty team it is the average of Game.Units.
	/// </summary>
	public void CenterCameraOnTeam(ETeam team, float delay = 0f, bool force = false)
	{
        if (!FreezeMovement)
        {
            Vector3 newPos = Vector3.zero;
            foreach (UnitBe u in Team.GetTeam(team).Members)
            {
                newPos += u.Position.transform.position;
            }
            foreach (UnitBe u in Singleton<Game>.Instance.Units)
            {
                newPos += u.Position.transform.position;
            }
            if (Team.GetTeam(team).Members.Count + Singleton<Game>.Instance.Units.Count > 0)
            {
                newPos /= Team.GetTeam(team).Members.Count + Singleton<Game>.Instance.Units.Count;
            }

            Move(newPos, 1, delay, force);
        }
	}

	/// <summary>
	/// The lock is checked only after the delay, so a delayed move can be dropped if a forced move
	/// started in the meantime.
	/// </summary>
	IEnumerator CallMove(MoveInfo moveInfo)
	{
		if (moveInfo.DelayMove > 0)
			yield return new WaitForSeconds(moveInfo.DelayMove);

		if (!_locked)
		{
			// Unlock waits DelayMove + MaxTime from this point; e.g. delay 0.5 and time 1 keep the
			// lock for 1.5 s after the move starts.
			_locked = moveInfo.Force;
			if (_locked)
				StartCoroutine(Unlock(moveInfo.DelayMove + moveInfo.MaxTime));

			if (_moveToPosition != null)
				StopCoroutine(_moveToPosition);

			_moveToPosition = StartCoroutine(MoveToPosition(moveInfo));
		}
	}

	IEnumerator Unlock(float delay)
	{
		yield return new WaitForSeconds(delay);
		_locked = false;
	}

	IEnumerator MoveToPosition(MoveInfo moveInfo)
	{
		float time = 0.0f;

		// Only x and y move; z stays where the camera was when the move was requested.
		moveInfo.Target.z = moveInfo.Origin.z;

		// Clamps the target into the limits; e.g. with limits (0,10) and (20,0), a target of
		// (25,12) becomes (20,10).
		if (moveInfo.Target.x < _cameraLimits[0].x) moveInfo.Target.x = _cameraLimits[0].x;
		if (moveInfo.Target.x > _cameraLimits[1].x) moveInfo.Target.x = _cameraLimits[1].x;
		if (moveInfo.Target.y > _cameraLimits[0].y) moveInfo.Target.y = _cameraLimits[0].y;
		if (moveInfo.Target.y < _cameraLimits[1].y) moveInfo.Target.y = _cameraLimits[1].y;

		while (transform.position != moveInfo.Target)
		{
			// Clearing drag state each frame stops leftover momentum and makes the first drag
			// frame after the move start from the current mouse position.
			_lastMove = Vector3.zero;
			_dragCamera = Input.mousePosition;

			time += Time.deltaTime;

			// Lerps from the current position with t = time / MaxTime, so each frame covers a
			// growing share of the remaining way and t reaches 1 at MaxTime; a MaxTime of 0 gives
			// t = 1 and a single jump.
			Vector3 nextPosition = Vector3.Lerp(transform.position, moveInfo.Target, moveInfo.MaxTime != 0 ? time / moveInfo.MaxTime : 1.0f);

			foreach (CameraMovement cam in Cameras)
            {
                // With translate false each camera is placed at this absolute position divided by
                // its Depth.
                cam.UpdateCameraPosition(nextPosition, false);
            }

			// Ends once MaxTime has passed, whether or not the controller's position equals the
			// target.
			if (time > moveInfo.MaxTime) break;

			yield return null;
		}

		// A move done in its first step (no time, or already there) would clear the handle before
		// CallMove stores it, leaving drag blocked; waiting a frame clears it after.
		yield return null;
		_moveToPosition = null;
	}

	private void Update()
	{
		// Two touches pinch-zoom; the change in finger distance is positive when the fingers close
		// together, which enlarges the orthographic size; e.g. 200 px apart last frame and 180 px
		// now gives 20, sent as 60.
		if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

            float difference = prevMagnitude - currentMagnitude;

            foreach (CameraMovement c in Cameras)
            {
                // Each call restarts the camera's Zoom coroutine, so continued pinching keeps
                // retargeting from the current size.
                c.UpdateCameraZoom(difference * 3.0f);
            }
        }
        else
        {
            // Dragging and momentum apply only while no scripted move is running.
            if (_moveToPosition == null)
            {
                if (Input.GetMouseButtonDown(0))
                    _dragCamera = Input.mousePosition;

                if (Input.GetMouseButton(0))
                {
                    // The screen delta becomes a viewport fraction scaled by -2 times
                    // orthographicSize, the view height in world units, so the scene follows the
                    // pointer; e.g. dragging up 0.1 of the view at size 5 aims for -1 in y, and
                    // the Lerp keeps half of the previous velocity.
                    Vector3 move = Camera.main.ScreenToViewportPoint(Input.mousePosition - _dragCamera);
                    _lastMove = Vector3.Lerp(_lastMove, new Vector3(move.x * Camera.main.orthographicSize * -2f, move.y * Camera.main.orthographicSize * -2f, 0), 0.5f);

                    // Outside the limits each offending axis of the drag is halved, so dragging
                    // past an edge meets resistance.
                    if (transform.position.x < _cameraLimits[0].x || transform.position.x > _cameraLimits[1].x || transform.position.y > _cameraLimits[0].y || transform.position.y < _cameraLimits[1].y)
                    {
                        if (transform.position.x < _cameraLimits[0].x) _lastMove.x /= 2;
                        if (transform.position.x > _cameraLimits[1].x) _lastMove.x /= 2;
                        if (transform.position.y > _cameraLimits[0].y) _lastMove.y /= 2;
                        if (transform.position.y < _cameraLimits[1].y) _lastMove.y /= 2;
                    }
                    _dragCamera = Input.mousePosition;

                }
                else if (transform.position.x < _cameraLimits[0].x || transform.position.x > _cameraLimits[1].x || transform.position.y > _cameraLimits[0].y || transform.position.y < _cameraLimits[1].y)
                {

                    // Released outside the limits, each offending axis blends halfway toward the
                    // distance back inside, then all of it decays; e.g. at x = -3 with minimum 0
                    // and no momentum, x becomes 1.5, then about 1.15.
                    if (transform.position.x < _cameraLimits[0].x) _lastMove = Vector3.Lerp(_lastMove, new Vector3(_cameraLimits[0].x - transform.position.x, _lastMove.y, 0), 0.5f);
                    if (transform.position.x > _cameraLimits[1].x) _lastMove = Vector3.Lerp(_lastMove, new Vector3(_cameraLimits[1].x - transform.position.x, _lastMove.y, 0), 0.5f);
                    if (transform.position.y > _cameraLimits[0].y) _lastMove = Vector3.Lerp(_lastMove, new Vector3(_lastMove.x, _cameraLimits[0].y - transform.position.y, 0), 0.5f);
                    if (transform.position.y < _cameraLimits[1].y) _lastMove = Vector3.Lerp(_lastMove, new Vector3(_lastMove.x, _cameraLimits[1].y - transform.position.y, 0), 0.5f);
                    _lastMove /= 1.3f;
                }
                else
                    _lastMove /= 1.3f;

                // Inside the limits and not dragging, dividing by 1.3 each frame makes a glide;
                // Unity's Vector3 comparison is approximate, so updates stop once the velocity is
                // tiny.
                if (_lastMove != Vector3.zero)
                {
                    foreach (CameraMovement c in Cameras)
                    {
                        // A relative move, divided by each camera's Depth.
                        c.UpdateCameraPosition(_lastMove);
                    }
                }
            }
        }
	}
}
