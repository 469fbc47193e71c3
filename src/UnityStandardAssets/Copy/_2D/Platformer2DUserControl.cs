using UnityEngine;

namespace UnityStandardAssets.Copy._2D
{
	[RequireComponent(typeof (PlatformerCharacter2D))]
	public class Platformer2DUserControl : MonoBehaviour
	{
		private PlatformerCharacter2D m_Character;
		private bool m_Jump;


		private void Awake()
		{
			m_Character = GetComponent<PlatformerCharacter2D>();
		}


		private void Update()
		{
			// m_Jump stays latched until FixedUpdate uses it, because a frame may have several
			// fixed steps or none.
			if (!m_Jump)
			{
				// Read the jump input in Update so button presses aren't missed.
                m_Jump = CnControls.CnInputManager.GetButtonDown("Jump");
			}
		}


		private void FixedUpdate()
		{
			// Read the inputs.
			float h = CnControls.CnInputManager.GetAxis ("Horizontal");
			// Pass all parameters to the character control script.
			m_Character.Move(h, m_Jump);
			// Clearing after use makes one press give one jump.
			m_Jump = false;
		}
	}
}
