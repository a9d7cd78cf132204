/*
 * Applies moves and zooms to one orthographic camera, scaling both by Depth; zooms run as
 * coroutines, and starting a new zoom stops the previous one so at most one runs. Init must run
 * first, because it caches the camera and the starting size from which every zoom step and limit
 * is derived.
 */
using System.Collections;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public float Depth = 10f;

    public float ZoomDivider = 6f;

    private Camera _camera;
    /// <summary>
    /// Size captured at Init; zoom steps and both clamps are fractions of it.
    /// </summary>
    private float _baseSize;

    private Coroutine _zoom;


    public void Init()
    {
        _camera = GetComponent<Camera>();
        _baseSize = _camera.orthographicSize;
    }

    /// <summary>
    /// With translate true it moves relative to the camera's own axes by mainMove / Depth; with
    /// false it sets the absolute position to mainMove / Depth, e.g. (20, 10, 0) with Depth 10
    /// gives (2, 1, 0).
    /// </summary>
    public void UpdateCameraPosition(Vector3 mainMove, bool translate = true)
    {
        if (translate)
            transform.Translate(mainMove / Depth);
        else
            transform.position = mainMove / Depth;

    }

    public void InstantCameraZoom(float zoomValue)
    {
        // One zoom unit is baseSize / ZoomDivider / Depth; with size 5, divider 6 and Depth 10
        // that is about 0.083.
        float finalZoom = _camera.orthographicSize + _baseSize / ZoomDivider / Depth * zoomValue;
        CalculateFinalZoom(ref finalZoom);
        _camera.orthographicSize = finalZoom;
    }

    public void UpdateCameraZoom(float zoomValue)
    {
        if (_zoom != null)
            StopCoroutine(_zoom);

        _zoom = StartCoroutine(Zoom(_camera.orthographicSize + _baseSize / ZoomDivider / Depth * zoomValue));
    }

    public void SmoothUpdateCameraZoom(float zoomValue, float time)
    {
        if (_zoom != null)
            StopCoroutine(_zoom);

        _zoom = StartCoroutine(SmoothZoom(_camera.orthographicSize + _baseSize / ZoomDivider / Depth * zoomValue,time));
    }

    private void CalculateFinalZoom(ref float finalZoom)
    {
        // Keeps the size within one zoom unit of the base size, e.g. 5 ± 0.083 with the numbers
        // above, so from the base size any zoomValue beyond ±1 is clamped.
        if (finalZoom < _baseSize - _baseSize / ZoomDivider / Depth)
            finalZoom = _baseSize - _baseSize / ZoomDivider / Depth;

        if (finalZoom > _baseSize + _baseSize / ZoomDivider / Depth)
            finalZoom = _baseSize + _baseSize / ZoomDivider / Depth;

    }

    IEnumerator SmoothZoom(float finalZoom, float totalTime)
    {
        float time = 0;
        CalculateFinalZoom(ref finalZoom);
        while (_camera.orthographicSize != finalZoom)
        {
            time += Time.deltaTime;
            // Mathf.Lerp clamps t to 1, so the size lands on the target once time reaches
            // totalTime, and a totalTime of 0 snaps on the first frame.
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, finalZoom, time / totalTime);

            yield return null;
        }
    }

    IEnumerator Zoom(float finalZoom)
    {
        float time = 0;
        CalculateFinalZoom(ref finalZoom);
        while (_camera.orthographicSize != finalZoom)
        {
            time += Time.deltaTime;
            // t is elapsed seconds, so this zoom reaches its target within one second.
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, finalZoom, time);

            yield return null;
        }
    }

    public void ResetCameraZoom()
    {
        if (_zoom != null)
            StopCoroutine(_zoom);

        // Returns to the size captured at Init over at most one second.
        _zoom = StartCoroutine(Zoom(_baseSize));
    }
}
