/*
 * Plain class, not a component, that eases a position toward a moving target. Update estimates
 * target velocity, aims prediction times that ahead, and blends velocity toward the gap.
 */
using UnityEngine;


public class SmoothFollowerObj
{
		Vector3 targetPosition;
		Vector3 position;
		Vector3 velocity;
		float smoothingTime;
		float prediction;

		// 构造方法
		public SmoothFollowerObj(float smoothingTime){
				this.targetPosition = Vector3.zero;
				this.position = Vector3.zero;
				this.velocity = Vector3.zero;
				this.smoothingTime = smoothingTime;
				this.prediction = 1f;
		}

		public SmoothFollowerObj(float smoothingTime, float prediction){
				this.targetPosition = Vector3.zero;
				this.position = Vector3.zero;
				this.velocity = Vector3.zero;
				this.smoothingTime = smoothingTime;
				this.prediction = prediction;
		}
		

public Vector3 Update(Vector3 targetPositionNew, float deltaTime) {			
    Vector3 deltaPosition = (targetPositionNew - targetPosition) / deltaTime;
    targetPosition = targetPositionNew;
    // Example: smoothingTime 0.2 and deltaTime 0.05 give 0.25, keeping three quarters of the old
    // velocity; any deltaTime of 0.2 or more gives 1, replacing it outright.
    float dampingFactor = Mathf.Min (1f, deltaTime / smoothingTime);
    velocity
        = velocity * (1f - dampingFactor) 
        + (targetPosition + deltaPosition * prediction - position) * dampingFactor;
    position += velocity * Time.deltaTime;
    return position;
}

/// <summary>
/// reset snaps target, position and velocity, avoiding a first jump from the origin.
/// </summary>
public Vector3 Update(Vector3 targetPositionNew, float deltaTime, bool reset) {
    if (reset) {
        targetPosition = targetPositionNew;
        position = targetPositionNew;
        velocity = Vector3.zero;
        return position;
    } else {
        return Update (targetPositionNew, deltaTime);
    }
}
		public Vector3 GetPosition(){
				return position;
		}

		public Vector3 GetVelocity(){
				return velocity;
		}
}
