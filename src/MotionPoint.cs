using UnityEngine;

/// <summary>
/// A moving point: acceleration feeds velocity and velocity feeds position. A value type, so a
/// field of it needs no construction.
/// </summary>
public struct MotionPoint
{
	public Vector3 position;
	public Vector3 velocity;
	public Vector3 acceleration;
	/// <summary>
	/// Speed cap; 0 or less means no cap.
	/// </summary>
	public float terminalVelocity;

	/// <summary>
	/// With decay, speed above the cap is shed over about a second instead of cut at once.
	/// </summary>
	public void MovePoint(float dt, bool decay)
	{
		velocity += acceleration * dt;
		float speed = velocity.magnitude;
		if (terminalVelocity > 0 && speed > terminalVelocity)
		{
			if (decay)
				speed -= (speed - terminalVelocity) * Mathf.Min(1, dt);
			else
				speed = terminalVelocity;
			velocity = velocity.normalized * speed;
		}
		position += velocity * dt;
	}
}
