/*
 * Reads cross-platform input and drives the attached ThirdPersonCharacter: the jump button is
 * polled each frame in Update, where one-frame press events are seen, and the movement axes each
 * physics step in FixedUpdate.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof (ThirdPersonCharacter))]
public class ThirdPersonUserControl : MonoBehaviour
{
    private ThirdPersonCharacter m_Character;     private Vector3 m_Move;
    void Start()
    {

        m_Character = GetComponent<ThirdPersonCharacter>();
    }

    private void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("Jump")) {
            JumpButtonClick ();
        }
    }

    public void JumpButtonClick(){
        m_Character.Jump();
        Debug.Log("JUMP");
    }
    private void FixedUpdate()
    {

        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        float v = CrossPlatformInputManager.GetAxis("Vertical");

        Vector2 moveVector = new Vector2(h, v);
        // Only vectors longer than 1 are normalised, e.g. (1, 1) of length about 1.414 becomes
        // about (0.707, 0.707), while smaller analog values pass unchanged.
        if (moveVector.sqrMagnitude > 1)
        {
            moveVector.Normalize();
        }

        // pass all parameters to the character control script
        m_Character.Move(moveVector, !Input.GetKey(KeyCode.LeftShift));
    }
}
