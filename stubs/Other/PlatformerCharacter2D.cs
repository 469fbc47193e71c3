// Stand-in for Unity Standard Assets' 2D PlatformerCharacter2D (copied into namespace
// UnityStandardAssets.Copy._2D): Move(h, jump) runs the character sideways at maxSpeed * h and jumps when
// grounded; plain kinematics instead of 2D physics (grounded when y <= groundY, gravity pulls it down).
using UnityEngine;

namespace UnityStandardAssets.Copy._2D
{
    public class PlatformerCharacter2D : MonoBehaviour
    {
        public float maxSpeed = 10f;
        /// <summary>Upward speed a jump starts with.</summary>
        public float jumpSpeed = 8f;
        public float gravity = 9.81f;
        public float groundY;
        public float verticalSpeed;
        bool facingRight = true;

        public bool grounded { get { return transform.position.y <= groundY + 1e-4f; } }

        public void Move(float move, bool jump)
        {
            float dt = Time.deltaTime;
            bool onGround = grounded;
            if (jump && onGround) { verticalSpeed = jumpSpeed; onGround = false; }
            if (!onGround) verticalSpeed -= gravity * dt;
            Vector3 p = transform.position;
            p.x += move * maxSpeed * dt;
            p.y += verticalSpeed * dt;
            if (p.y <= groundY && verticalSpeed <= 0f) { p.y = groundY; verticalSpeed = 0f; }
            transform.position = p;
            if ((move > 0f && !facingRight) || (move < 0f && facingRight))
            {
                facingRight = !facingRight;
                Vector3 s = transform.localScale;
                s.x *= -1f;
                transform.localScale = s;
            }
        }
    }
}
