/*
 * Moves the main camera along x in one of two ways: a glide with easing toward a point passed to
 * MoveCamera, or panning by mouse drag with momentum after release. Each Update first advances any
 * glide. It then handles input, unless the HUD is paused or showing settings or instructions. A
 * button press cancels both the glide and the momentum.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraMovement : MonoBehaviour
{
    float z = -10;
    /// <summary>
    /// Never assigned, so glides always target y = 0.
    /// </summary>
    float y;
    public float speedDecay = 0.5f;
    public float maxSpeed;
    public float minSpeed;
    public float acceleration;
    public float deceleration;
    public float snapDistance;
    float currentSpeed;
    public Vector3 newPosition;
    Vector3 lastMousePos = Vector3.zero;
    public float edge_x_left;
    public float edge_x_right;
    bool isMoving;
    public static bool isDragging = false;
    bool isMobile;
    Vector3 dragStartPos;
    bool dragPotential;
    float force_X;
    Camera cam;

    void Awake()
    {
        isMobile = Application.isMobilePlatform;
    }

    void Start()
    {
        cam = Camera.main;
    }

    void Update()
    {
        if (isMoving)
            Move();
        // Tracking the pointer while menus are open stops the first drag after closing from
        // jumping by the distance the pointer moved meanwhile.
        if (HUD.hudMode == HUD.HUDMode.Pause || HUD.hudMode == HUD.HUDMode.Settings || HUD.hudMode == HUD.HUDMode.Instructions)
        {
            lastMousePos = Input.mousePosition;
            return;
        }
        PanCamera();
    }

    public void MoveCamera(Vector3 pos)
    {
        pos.z = z;
        pos.y = y;
        if (!isMobile)
        {
            newPosition = pos;
            isMoving = true;
        }
    }

    void Move()
    {
        float distance = Vector3.Distance(cam.transform.position, newPosition);

        if (distance <= snapDistance)
        {
            currentSpeed = 0;
            cam.transform.position = newPosition;
            isMoving = false;
            return;
        }

        // Speed is capped at distance × deceleration, with minSpeed as the floor, so the camera
        // brakes near the target; for example, deceleration 2 with 3 units left caps speed at 6.
        // Otherwise speed grows by distance × acceleration per second, up to maxSpeed.
        if (currentSpeed > distance * deceleration)
        {
            currentSpeed = distance * deceleration;
            if (currentSpeed < minSpeed)
                currentSpeed = minSpeed;
        }
        else
        {
            currentSpeed += distance * acceleration * Time.deltaTime;
            if (currentSpeed > maxSpeed)
                currentSpeed = maxSpeed;
        }
        Vector3 dir = Vector3.Normalize(newPosition - cam.transform.position);
        cam.transform.position += dir * currentSpeed * Time.deltaTime;
    }

    void PanCamera()
    {
        if (EventSystem.current != null)
        {
            // A drag already in progress keeps working when the pointer is over UI.
            if (EventSystem.current.IsPointerOverGameObject() && !isDragging)
                return;
        }
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            lastMousePos = Input.mousePosition;
            isMoving = false;
            isDragging = false;
            dragPotential = true;
            dragStartPos = Input.mousePosition;
            force_X = 0;
        }
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            isDragging = false;
            dragPotential = false;
        }
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1)) // mouse moving
        {
            isMoving = false;
            Vector3 mousePos = Input.mousePosition;
            if (mousePos != lastMousePos)
            {
                // Movement counts as a drag only after the pointer is more than 20 pixels from the
                // press point, so jitter during a click does not pan.
                if (dragPotential && !isDragging && Vector3.Distance(mousePos, dragStartPos) > 20)
                {
                    isDragging = true;
                    dragPotential = false;
                }
                if (!isDragging)
                    return;
                // The camera moves against the pointer's world delta so the scene follows the
                // pointer; only x is kept.
                Vector3 dif = cam.ScreenToWorldPoint(mousePos) - cam.ScreenToWorldPoint(lastMousePos);
                dif.z = 0;
                dif.y = 0;
                force_X = dif.x;
                Vector3 newCamPos = cam.transform.position - dif;

                if (newCamPos.x < edge_x_left)
                    newCamPos.x = edge_x_left;
                else if (newCamPos.x > edge_x_right)
                    newCamPos.x = edge_x_right;

                cam.transform.position = newCamPos;
            }
            lastMousePos = Input.mousePosition;
        }
        else //mouse not moving
        {
            // Momentum: each frame shifts the camera by the full force_X and shrinks force_X by
            // speedDecay per second. For example, 0.2 with speedDecay 0.5 at 50 fps loses 0.01 per
            // frame and stops after 20 frames. A sign flip means the value passed zero, so it is
            // set to exactly zero.
            if (force_X != 0)
            {
                Vector3 camPos = cam.transform.position;
                camPos.x = Mathf.Clamp(camPos.x - force_X, edge_x_left, edge_x_right);
                cam.transform.position = camPos;
                float sign = Mathf.Sign(force_X);
                force_X -= (speedDecay * Time.deltaTime) * sign;
                if (Mathf.Sign(force_X) != sign)
                    force_X = 0;
            }
        }
    }
}
