/*
 * Orbits the camera around target under mouse input each LateUpdate, with scroll-wheel zoom and a
 * pull-in when geometry blocks the view, and turns postac to follow the horizontal orbit angle.
 * Start locks the cursor and seeds the accumulated angles x and y from the camera's current
 * rotation.
 */
using UnityEngine;

/// <summary>
/// Mouse orbit with zoom.
/// </summary>

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour {

    public Transform target;
    public Transform postac;
    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public float distanceMin = .5f;
    public float distanceMax = 15f;



    Rigidbody rigidbody;

    /// <summary>
    /// Accumulated orbit angles in degrees: x is yaw around target and y is pitch, kept within
    /// yMinLimit..yMaxLimit.
    /// </summary>
    float x = 0.0f;
    float y = 0.0f;

    void Start() {
        Cursor.lockState = CursorLockMode.Locked;
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        rigidbody = GetComponent<Rigidbody>();

        // Make the rigid body not change rotation
        if (rigidbody != null) {
            rigidbody.freezeRotation = true;
        }
    }

    void LateUpdate() {

        if (target) {
            
                // Yaw speed grows with distance: with mouse X 1, xSpeed 120 and distance 5, this
                // adds 120*5*0.02 = 12 degrees.
                x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

                y = ClampAngle(y, yMinLimit, yMaxLimit);

                Quaternion rotation = Quaternion.Euler(y, x, 0);
                // Keeping only the y and w components drops the pitch, so postac turns about its
                // vertical axis only; postac must be assigned whenever target is.
                postac.rotation = new Quaternion(0, rotation.y, 0, rotation.w);



            distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
            RaycastHit hit;
            // When geometry lies between the target and the camera, the camera moves up to the
            // obstacle, in front of it.
            if (Physics.Linecast(target.position, transform.position, out hit)) {
                distance = hit.distance;
            }
            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            Vector3 position = rotation * negDistance + target.position;

            transform.rotation = rotation;
            transform.position = position;
            

        }
    }

    /// <summary>
    /// Wraps one full turn, then clamps: -370 becomes -10 and stays -10 within -20..80, while 400
    /// becomes 40.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
