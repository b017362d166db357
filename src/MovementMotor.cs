/*
 * Moves a CharacterController each frame. It turns toward facingDirection, walks along local
 * forward while movementDirection is non-zero, applies a decaying push from forceMoveDir, and adds
 * gravity while airborne. Callers steer only by setting these public vectors. The motor clears
 * facingDirection itself once it is aligned, and clears forceMoveDir once the push is spent.
 */
using UnityEngine;

public class BaseMovementMotor : MonoBehaviour {

	public Vector3 movementDirection;
	public Vector3 movementTarget;
	public Vector3 facingDirection;
	public Vector3 forceDampAcc;
	public Vector3 forceMoveDir;

	public CharacterController _controller;
	protected BaseRole _role;
	/// <summary>
	/// This is the width of the side-offset band, as a dot product with transform.right, within
	/// which a turn counts as finished while the target is in front.
	/// </summary>
	public float RotationDamp = 0.1f;
	public float walkingSpeed = 3;
	
	public BaseRole RoleObj
	{
		get { return _role; }
		set { _role = value;}
	}
}

class MovementMotor : BaseMovementMotor
{
	public float turningSpeed = 100f;
	public Vector3 curPos = new Vector3(0,0,0);
	private Vector3 gravityMoveDir;
	private float gravity = 10f;
	
	void Awake()
	{
		_controller = GetComponent<CharacterController>();
		gravityMoveDir = new Vector3(0f, -1f, 0f);
        gravityMoveDir = transform.TransformDirection(gravityMoveDir).normalized;
		forceDampAcc = new Vector3(0f, 0f, 0f);
		forceMoveDir = new Vector3(0f, 0f, 0f);
	}
	public void Update()
	{
		if (facingDirection != Vector3.zero)
        {
            Vector3 face = facingDirection.normalized;
            float br = Vector3.Dot(face, transform.right);
            float bf = Vector3.Dot(face, transform.forward);
            float rotDam = 0;
            if (bf > 0)
            {
                rotDam = RotationDamp;
            }
            // Turns at 100 degrees per second toward the side the target lies on. A target behind
            // the mob keeps it turning until the target is in front.
            if(br >= rotDam)
			{
				transform.Rotate(0,Time.deltaTime*100,0);
			}
            else if (br < -rotDam)
			{
				transform.Rotate(0,-1*Time.deltaTime*100,0);
			}
			else
			{
				facingDirection = Vector3.zero;
			}
		}
	
		if (movementDirection != Vector3.zero)
		{
			Vector3 trueNormal = new Vector3(0,0,1f);
			trueNormal = transform.TransformDirection(trueNormal).normalized;
			// Only whether movementDirection is non-zero matters. The mob always moves along its
			// own forward at walkingSpeed.
			Vector3 trueMMDir = trueNormal * walkingSpeed;
			_controller.Move( trueMMDir * Time.deltaTime);
		}
        if (forceMoveDir != Vector3.zero)
        {
            forceMoveDir += forceDampAcc*Time.deltaTime;
            // forceDampAcc is added each second. Once the push's magnitude falls to 1 or less,
            // both vectors are cleared.
            if (forceMoveDir.magnitude > 1.0f)
            {
                _controller.Move(forceMoveDir * Time.deltaTime);
            }
            else
            {
                forceMoveDir = Vector3.zero;
                forceDampAcc = Vector3.zero;
            }
        }
        if (_controller.isGrounded)
        {
            gravityMoveDir = new Vector3(0f, -1f, 0f);
            gravityMoveDir = transform.TransformDirection(gravityMoveDir).normalized;
        }
        else
        {
            // Speed builds while airborne. Starting from a downward unit vector, the y component
            // drops by 10 per second, reaching about -6 after half a second.
            gravityMoveDir.y -= (gravity * Time.deltaTime);
            _controller.Move(gravityMoveDir * Time.deltaTime);
        }
        curPos = transform.position;

	}
    /// <summary>
    /// Returns the angle between dirA and dirB measured around axis, in degrees, negative when the
    /// turn from A to B runs clockwise about that axis.
    /// </summary>
    public static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis) {
		// Project A and B onto the plane orthogonal target axis
		dirA -= Vector3.Project (dirA, axis);
		dirB -= Vector3.Project (dirB, axis); 
		// Find (positive) angle between A and B
		float angle = Vector3.Angle(dirA, dirB);		
		// Return angle multiplied with 1 or -1
		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
	}
}
