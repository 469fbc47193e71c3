// Stand-in for the vehicle package's VehicleControl and VehicleCamera (on-screen-button car driving):
// VehicleControl drives its vehicle forward, back and round from accel and steer; VehicleCamera follows
// its target at distance and height and hands the buttons' values to the target's VehicleControl.
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
    /// <summary>+1 drives forward, -1 back, 0 stops.</summary>
    public float accel;
    /// <summary>-1 (left) .. +1 (right).</summary>
    public float steer;
    /// <summary>Units per second at full accel.</summary>
    public float speed = 10f;
    /// <summary>Degrees per second at full steer.</summary>
    public float turnSpeed = 60f;

    void Update()
    {
        float dt = Time.deltaTime;
        float a = Mathf.Clamp(accel, -1f, 1f), s = Mathf.Clamp(steer, -1f, 1f);
        if (s != 0f) transform.Rotate(Vector3.up, s * turnSpeed * dt, Space.World);
        if (a != 0f) transform.position += transform.forward * (a * speed * dt);
    }
}

public class VehicleCamera : MonoBehaviour
{
    public Transform target;
    public float distance = 6f;
    public float height = 2f;

    void LateUpdate()
    {
        if (!target) return;
        Vector3 back = target.forward;
        back.y = 0f;
        back = back.sqrMagnitude > 1e-6f ? back.normalized : Vector3.forward;
        transform.position = target.position - back * distance + Vector3.up * height;
        transform.LookAt(target);
    }

    VehicleControl Control() { return target ? target.GetComponent<VehicleControl>() : null; }

    /// <summary>The forward button: 1 while pressed, 0 on release.</summary>
    public void CarAccelForward(float amount) { VehicleControl c = Control(); if (c) c.accel = amount; }
    /// <summary>The back button: -1 while pressed, 0 on release.</summary>
    public void CarAccelBack(float amount) { VehicleControl c = Control(); if (c) c.accel = amount; }
    public void CarSteer(float amount) { VehicleControl c = Control(); if (c) c.steer = amount; }
}
