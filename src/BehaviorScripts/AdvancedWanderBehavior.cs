/*
 * Moves a Rigidbody2D through repeated wander cycles. Each cycle picks a random horizontal speed
 * and duration, ramps the speed up and down at its edges, then pauses for a random wait and may
 * reverse direction. Awake seeds the first cycle and a vertical band around the start height.
 * UpdateBehavior advances the cycle each time it runs and, when gravity is not applied, drifts the
 * body toward random heights inside that band. The Waiting coroutine ends the pause and rolls the
 * next cycle. Gravity scale is zeroed on the first moving frame and restored by the IsStopped
 * setter.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D))]
public class AdvancedWanderBehavior : AutoBehavior {
	public const float EPS = 0.1f;

	[SerializeField]
	private bool m_stopOnExplosion = true;
	public override bool StopOnExplosion { get { return m_stopOnExplosion; } set { m_stopOnExplosion = value; } }
	
	[SerializeField]
	private bool m_stopOnFire = true;
	public override bool StopOnFire { get { return m_stopOnFire; } set { m_stopOnFire = value; } }

	private bool m_isStopped = false;
	public override bool IsStopped {
		get { return m_isStopped; }
		set {
			// Restores the saved gravity only on the switch from moving to stopped; -1 means
			// UpdateBehavior has not saved one yet.
			if(!m_isStopped && value && rigidbody2D != null && m_oriGravity != -1f) {
				rigidbody2D.gravityScale = m_oriGravity;
			}
			m_isStopped = value;
		}
	}

	private int m_currentDirection;
	private float m_currentSpeed;
	private float m_maxSpeed;
	private float m_currentTime;
	private float m_totalTime;

	public float VerticalBound = 5f;
	public float MaxVerticalSpeed = 1f;
	public float MinVerticalSpeed = 0.2f;

	public bool ApplyGravity = false;
	private float m_oriGravity = -1f;
	private float m_maxHeight;
	private float m_minHeight;
	private float m_verticalTarget;
	private float m_verticalSpeed;
	
	public float MaxWanderingSpeed = 3f;
	public float MinWanderingSpeed = 1f;
	public float MaxWanderingTime = 8f;
	public float MinWanderingTime = 5f;
	public float MaxWaitingTime = 3f;
	public float MinWaitingTime = 1f;
	
	public bool HasDirection = false;
	public bool IsFacingRight = false;
	
	[Range(0, 100)]
	public float TurnAroundPercent = 100f;
	
	[Range(0, 50)]
	public float AccelerationTime = 5f;
	
	private bool isWaiting;
	
	private void Awake() {
		// The integer overload of Random.Range excludes its max, so this yields 0 or 1, mapped to
		// -1 or +1.
		m_currentDirection = (Random.Range(0,2) * 2) - 1;
		m_currentSpeed = 0;
		m_currentTime = 0;
		m_maxSpeed = Random.Range(MinWanderingSpeed, MaxWanderingSpeed);
		m_totalTime = Random.Range(MinWanderingTime, MaxWanderingTime);
		isWaiting = false;
		// The band is fixed around the spawn height; for example y = 2 with bound 5 gives heights
		// from -3 to 7.
		m_maxHeight = transform.position.y + VerticalBound;
		m_minHeight = transform.position.y - VerticalBound;
		m_verticalTarget = Random.Range(m_minHeight, m_maxHeight);
		m_verticalSpeed = Random.Range(MinVerticalSpeed, MaxVerticalSpeed);
		// The sign of the vertical speed encodes the direction toward the target.
		if(m_verticalTarget < transform.position.y)
			m_verticalSpeed *= -1;
	}
	
	protected override void UpdateBehavior() {
		// While waiting, horizontal motion is cancelled every frame; with gravity applied,
		// vertical velocity is kept so the body can still fall.
		if(isWaiting) {
			Vector2 vel = rigidbody2D.velocity;
			if(ApplyGravity) {
				vel.x = 0;
			}
			else {
				vel = Vector2.zero;
			}
			rigidbody2D.velocity = vel;
			rigidbody2D.angularVelocity = 0;
			transform.rotation = Quaternion.identity;
			return;
		}
		// m_oriGravity below zero ensures the original scale is captured only once.
		if(m_oriGravity < 0 && !ApplyGravity) {
			m_oriGravity = rigidbody2D.gravityScale;
			rigidbody2D.gravityScale = 0;
		}
		// StopCoroutine by name first so only one Waiting runs at a time.
		if(m_currentTime > m_totalTime) {
			isWaiting = true;
			StopCoroutine("Waiting");
			StartCoroutine("Waiting", Random.Range(MinWaitingTime,MaxWaitingTime));
		}
		else {
			// Trapezoid speed profile: with total 5 s and AccelerationTime 20, speed rises over
			// the first 1 s (half of max at 0.5 s) and falls over the last 1 s. At
			// AccelerationTime 0 both ramp tests fail, so speed stays at max.
			if(m_currentTime < m_totalTime * AccelerationTime / 100f) {
				m_currentSpeed = m_maxSpeed * m_currentTime / (m_totalTime * AccelerationTime / 100f);
			}
			else if(m_currentTime > m_totalTime * (1 - AccelerationTime / 100f)) {
				m_currentSpeed = m_maxSpeed * (m_totalTime - m_currentTime) / (m_totalTime * AccelerationTime / 100f);
			}
			else {
				m_currentSpeed = m_maxSpeed;
			}
			Vector2 vel = rigidbody2D.velocity;
			vel.x = m_currentSpeed * m_currentDirection;
			rigidbody2D.velocity = vel;
			rigidbody2D.angularVelocity = 0;
			transform.rotation = Quaternion.identity;
			m_currentTime += Time.deltaTime;
			// Flips the scale sign so its sign matches the direction when IsFacingRight, and is
			// opposite to it otherwise.
			if(HasDirection) {
				Vector3 changeScale = transform.localScale;
				if(m_currentDirection * changeScale.x < 0 && IsFacingRight) {
					changeScale.x *= -1;
				}
				else if(m_currentDirection * changeScale.x > 0 && !IsFacingRight) {
					changeScale.x *= -1;
				}
				transform.localScale = changeScale;
			}
			if(!ApplyGravity) {
				// A new vertical target is rolled once the current one is reached or passed.
				if((m_verticalSpeed < 0 && m_verticalTarget >= transform.position.y) || (m_verticalSpeed > 0 && m_verticalTarget <= transform.position.y)) {
					m_verticalTarget = Random.Range(m_minHeight, m_maxHeight);
					m_verticalSpeed = Random.Range(MinVerticalSpeed, MaxVerticalSpeed);
					if(m_verticalTarget < transform.position.y)
						m_verticalSpeed *= -1;
				}
				vel = rigidbody2D.velocity;
				vel.y = m_verticalSpeed;
				rigidbody2D.velocity = vel;
			}
		}
	}

	private IEnumerator Waiting(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		isWaiting = false;
		// At TurnAroundPercent 100 every wait ends with a turn.
		if(Random.Range(0f, 100f) <= TurnAroundPercent) {
			m_currentDirection *= -1;
		}
		m_currentSpeed = 0;
		m_currentTime = 0;
		m_maxSpeed = Random.Range(MinWanderingSpeed, MaxWanderingSpeed);
		m_totalTime = Random.Range(MinWanderingTime, MaxWanderingTime);
	}
}
