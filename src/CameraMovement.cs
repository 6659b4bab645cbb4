/*
 * Pans the map camera with one-finger drags, continues the pan with decaying inertia after
 * release, and zooms with a two-finger pinch, clamping the camera so the view stays inside the map
 * bounds. Awake sets the widest zoom and the clamp limits. Update recomputes those limits whenever
 * the zoom changes, and the Inertia coroutine uses them every frame. All input is ignored while
 * MapManager reports a menu on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    /// <summary>
    /// StartMap supplies the horizontal limits and the bottom edge; EndMap supplies only the top
    /// edge.
    /// </summary>
    public BoxCollider2D StartMap;
    public BoxCollider2D EndMap;

    float camerahalfhieght;
    float camerahalfwidth;
    float posx, posy;
    float deltatimeswipe;
    Vector2 lastdeltaspeed;
    Vector2 deltaswipe;
    /// <summary>
    /// Public static clamp limits for the camera centre, inset from the map bounds by half the view
    /// size.
    /// </summary>
    public static float minX, maxX, minY, maxY;
    float startdistacetouch;
    float maxorthographicSize;
    private float speed = 0.015f;
    private bool moved = false;
    private bool moving = false;
    void Awake()
    {
        // Sizing the view at 2.4 over the aspect makes the half-width 2.4 world units at the
        // widest zoom. Example: aspect 0.5625 gives a size of about 4.27, and 4.27 times 0.5625 is
        // 2.4.
        maxorthographicSize = 2.4f / Camera.main.aspect;
        Camera.main.orthographicSize = maxorthographicSize;
        camerahalfhieght = Camera.main.orthographicSize;
        camerahalfwidth = camerahalfhieght * Screen.width / Screen.height;
        minX = StartMap.bounds.min.x + camerahalfwidth;
        maxX = StartMap.bounds.max.x - camerahalfwidth;
        minY = StartMap.bounds.min.y + camerahalfhieght;
        maxY = EndMap.bounds.max.y - camerahalfhieght;
    }
    void Update()
    {
        if (!MapManager.menuis_showing)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    moved = false;
                    // A new touch cancels any running inertia, so the map stops under the finger.
                    StopAllCoroutines();
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    moved = true;
                    moving = false;
                    Vector2 lastdelta = Input.GetTouch(0).deltaPosition;
                    deltaswipe = Input.GetTouch(0).deltaPosition;
                    deltatimeswipe = Input.GetTouch(0).deltaTime;
                    // The negated drag is kept as the launch velocity for inertia; the camera
                    // moves opposite to the finger so the map follows it.
                    lastdeltaspeed.x = -lastdelta.x;
                    lastdeltaspeed.y = -lastdelta.y;

                    transform.Translate(-lastdelta.x * Time.deltaTime * 0.23f, -lastdelta.y * Time.deltaTime * 0.23f, 0);
                    posx = Mathf.Clamp(transform.position.x, minX, maxX);
                    posy = Mathf.Clamp(transform.position.y, minY, maxY);
                    transform.position = new Vector3(posx, posy, transform.position.z);

                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // Inertia starts only if the touch moved, so a plain tap leaves the camera
                    // still.
                    if (moved)
                    {
                        StartCoroutine(Inertia(lastdeltaspeed, 30));
                    }
                    moving = true;
                }

            }
            //zoom camera start
            if (Input.touchCount == 2)
            {
                if (Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    //Finger two touch begins
                    startdistacetouch = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                }
            }
            if (Input.touchCount == 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    if (Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        // The change in finger distance since the last frame, divided by 4000, is
                        // added to the size, so spreading the fingers zooms in. Example: 400 to
                        // 600 pixels lowers the size by 0.05. The result is clamped between 1.8
                        // and the starting size, then the limits and the position are recomputed
                        // for the new view.
                        Camera.main.orthographicSize += (startdistacetouch - Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position)) / 4000;
                        startdistacetouch = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                        float Zoom = Mathf.Clamp(Camera.main.orthographicSize, 1.8f, maxorthographicSize);
                        Camera.main.orthographicSize = Zoom;
                        camerahalfhieght = Zoom;
                        camerahalfwidth = camerahalfhieght * Screen.width / Screen.height;
                        minX = StartMap.bounds.min.x + camerahalfwidth;
                        maxX = StartMap.bounds.max.x - camerahalfwidth;
                        minY = StartMap.bounds.min.y + camerahalfhieght;
                        maxY = EndMap.bounds.max.y - camerahalfhieght;
                        posx = Mathf.Clamp(transform.position.x, minX, maxX);
                        posy = Mathf.Clamp(transform.position.y, minY, maxY);
                        transform.position = new Vector3(posx, posy, transform.position.z);

                    }
                }
            }
            //zoom camera end
        }

    }
    IEnumerator Inertia(Vector2 lastspeed, float friction)
    {
        bool vxpossitive = false;
        if (lastspeed.x > 0)
        {
            vxpossitive = true;
        }

        float lastvx = lastspeed.x;
        float lastvy = lastspeed.y;
        // Each frame subtracts a fixed share of the starting velocity, so it reaches zero after
        // about friction frames, which is 30 from the touch handler.
        float lastdeltavx = lastvx / friction;
        float lastdeltavy = lastvy / friction;


        // The loop runs while the x velocity keeps its starting sign. When the release had no x
        // component, it runs while the y velocity keeps its sign instead.
        while ((vxpossitive && lastvx >= 0) || (!vxpossitive && lastvx < 0) || (lastspeed.x == 0 && lastvy * lastspeed.y > 0))
        {
            lastvx -= lastdeltavx;
            lastvy -= lastdeltavy;
            // Moves with a 0.2 factor and clamps to the same limits as dragging.
            transform.Translate(lastvx * Time.deltaTime * 0.2f, lastvy * Time.deltaTime * 0.2f, 0);
            posx = Mathf.Clamp(transform.position.x, minX, maxX);
            posy = Mathf.Clamp(transform.position.y, minY, maxY);
            transform.position = new Vector3(posx, posy, transform.position.z);
            yield return null;
        }
        yield return null;
    }
}
