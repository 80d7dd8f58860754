/*
 * Moves a camera rig from keyboard axes and middle-mouse drag, zooms its child camera with the
 * scroll wheel, and clamps the rig's X and Z position to set bounds each frame. Nothing moves
 * while Time.timeScale is 0, as when the end screen freezes the game.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using ZSerializer;

public class CameraMovement : PersistentMonoBehaviour
{
    [SerializeField] private float scrollSpeed = 10f;
    [SerializeField] private float dragSpeed = 10f;
    [SerializeField] private float rotationSpeed;
    [SerializeField] private float cameraMoveSpeed = 10f;
    /// <summary>
    /// These initial values are replaced by AssignValues in Start and after loading.
    /// </summary>
    Mouse mouse = Mouse.current;
    Keyboard keyboard = Keyboard.current;
    Vector2 previousMousePosition;
    private float horizontalInput;
    private float verticalInput;
    [SerializeField] private Camera mainCamera;
    [SerializeField] private float minZposition;
    [SerializeField] private float maxZposition;
    [SerializeField] private float minXposition;
    [SerializeField] private float maxXposition;

    void Start()
    {
        AssignValues();
    }

    public override void OnPostLoad()
    {
        AssignValues();
    }

    private void AssignValues()
    {
        mainCamera = GetComponentInChildren<Camera>();
        mouse = Mouse.current;
        keyboard = Keyboard.current;
    }

    void Update()
    {
        if (mainCamera == null)
        {
            AssignValues();
        }
        if (Time.timeScale != 0)
        {
            horizontalInput = UnityEngine.Input.GetAxis("Horizontal");
            verticalInput = UnityEngine.Input.GetAxis("Vertical");
            // Translate moves in the rig's local space, so with a rotated rig the keys follow its
            // facing, while the clamps below work in world space.
            transform.Translate(Vector3.forward * Time.deltaTime * verticalInput * cameraMoveSpeed);
            transform.Translate(Vector3.right * Time.deltaTime * horizontalInput * cameraMoveSpeed);

            if (mainCamera.orthographic)
            {
                mainCamera.orthographicSize -= UnityEngine.Input.GetAxis("Mouse ScrollWheel") * scrollSpeed;
                // Orthographic size is kept at 1 or above; each scroll step changes it by the axis
                // value times scrollSpeed.
                if (mainCamera.orthographicSize < 1f)
                {
                    mainCamera.orthographicSize = 1f;
                }
            }
            else
            {
                mainCamera.fieldOfView -= UnityEngine.Input.GetAxis("Mouse ScrollWheel") * scrollSpeed;
            }

            if (mouse.middleButton.isPressed)
            {
                // Delta since the previous frame's mouse position; moving opposite to it drags the
                // view with the cursor.
                Vector3 positionDelta = mouse.position.ReadValue() - previousMousePosition;
                transform.Translate(-positionDelta.x * dragSpeed * Time.deltaTime, 0, -positionDelta.y * dragSpeed * Time.deltaTime);
            }

            // Clamping runs after all movement, so neither keys nor drag can leave the bounds.
            if (transform.position.z < minZposition)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, minZposition);
            }
            if (transform.position.z > maxZposition)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, maxZposition);
            }
            if (transform.position.x > maxXposition)
            {
                transform.position = new Vector3(maxXposition, transform.position.y, transform.position.z);
            }
            if (transform.position.x < minXposition)
            {
                transform.position = new Vector3(minXposition, transform.position.y, transform.position.z);
            }

            // Stored every unpaused frame, not only while dragging, so the first frame of a drag
            // has no jump.
            previousMousePosition = UnityEngine.Input.mousePosition;
        }
    }
}
