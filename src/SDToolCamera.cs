using UnityEngine;

// UI
using DirectionUI;

/// <summary>
/// Editor camera rig driven by the mouse. Scrolling moves the camera along its local z, and a
/// middle-button drag slides the rig in its horizontal plane. A right-button drag turns the rig,
/// with yaw on the rig and pitch on a child node. Input is ignored whenever the UI camera's ray
/// from the pointer hits any collider.
/// </summary>
public class SDToolCamera : FFMonoBehaviour
{
    /// <summary>
    /// Set by Awake; the last instance to wake is the one returned.
    /// </summary>
    static SDToolCamera instance;

    Vector3 m_moveDragOrigin;
    Vector3 m_rotDragOrigin;

    public Camera m_mainCamera;
    public GameObject m_cameraNode;

    float m_fovSpeed = 1.0f;

    public static SDToolCamera Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void Update()
    {
        if ( UICamera.currentCamera == null )
        {
            return;
        }
        
        Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();

        // Any collider under the pointer blocks camera input, so clicks on UI or scene objects do
        // not also move the view.
        if ( Physics.Raycast(ray, out hit))
        {
            return;
        }

        ProcessZoom();
        ProcessMove();
        ProcessRot();
    }

    void ProcessRot()
    {
        if (Input.GetMouseButtonDown(1))
        {
            m_rotDragOrigin = Input.mousePosition;
        }
        else if (Input.GetMouseButton(1))
        {
            // Drag distance in viewport units times 150 gives degrees; a drag across half the
            // screen width in one frame turns 75 degrees.
            Vector3 move = m_mainCamera.ScreenToViewportPoint(Input.mousePosition - m_rotDragOrigin);

            transform.Rotate(0.0f, move.x * 150.0f, 0.0f);
            m_cameraNode.transform.Rotate(-move.y * 150.0f, 0.0f, 0.0f);
            m_rotDragOrigin = Input.mousePosition;
        }
    }

    void ProcessMove()
    {
        if (Input.GetMouseButtonDown(2))
        {
            m_moveDragOrigin = Input.mousePosition;
        }
        else if (Input.GetMouseButton(2))
        {
            Vector3 move = Camera.main.ScreenToViewportPoint(Input.mousePosition - m_moveDragOrigin);
            move.x = -move.x;
            move.z = -move.y;
            move.y = 0.0f;
            // Normalizing makes each frame's step 0.3 units whatever the drag speed, so only the
            // drag's direction counts.
            move.Normalize();
            move = move * 0.3f;
            transform.Translate(move, Space.Self);
            m_moveDragOrigin = Input.mousePosition;
        }
    }

    void ProcessZoom()
    {
        Vector3 v = m_mainCamera.transform.localPosition;

        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            // One scroll frame moves the camera by m_fovSpeed, one unit, along its local z.
            v.z -= m_fovSpeed;
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            v.z += m_fovSpeed;
        }

        m_mainCamera.transform.localPosition = v;

    }
}
