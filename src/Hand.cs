using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using RenreVel;
using InControl;

public class Hand : FSM 
{
	private const float COLLISION_RADIUS = 0.3f;

	[Header("Hand")]
	[Tooltip("when the hand collides with these layers, the player loses")]
	public LayerMask loseCollisionLayer;
	public LayerMask winCollisionLayer;

	public AudioClip levelMusic;

	public bool continueMusicOnWin;

	public int levelIndex;

	float turnSpeed;

	public Vector3 velocity
	{
		get
		{
			return -transform.right * MOVE_SPEED;
		}
	}

	public float radius
	{
		get
		{
			return COLLISION_RADIUS;
		}
	}

	public Vector3 position
	{
		get
		{
			return transform.position + transform.right * COLLISION_RADIUS;
		}
	}

	public float turnPercent
	{
		get
		{
			return turnSpeed / MAX_TURN_SPEED;
		}
	}

	public float MAX_TURN_SPEED = 120f;
	public float MOVE_SPEED = 1.8f;

	public string winLevel = "YouWin";

	protected override IEnumerator InitStart()
	{
		#if !UNITY_EDITOR
		Analytics.CustomEvent("level" + levelIndex + " started");
		#endif

		Go(ActiveStart, ActiveUpdate);

		yield break;
	}

	protected override void InitUpdate()
	{
		
	}

	IEnumerator ActiveStart()
	{
		TouchManager.ControlsEnabled = Application.isMobilePlatform;

		turnSpeed = 0f;

		SoundManager.PlayLoop(levelMusic, 0.5f, 1f);
		yield break;
	}

	void ActiveUpdate()
	{
		Vector3 currentDir = -transform.right;

		Vector3 desiredDir = Vector3.zero;

		if(TouchManager.ControlsEnabled)
		{
			desiredDir = new Vector3(InputManager.ActiveDevice.LeftStick.X, InputManager.ActiveDevice.LeftStick.Y);
		}
		else
		{
			desiredDir = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		}
		
		turnSpeed = 0f;

		//rotatation
		if(desiredDir.magnitude > 0.33f)
		{
			float angleBetween = Vector3.Angle(currentDir, desiredDir);
			Vector3 cross = Vector3.Cross(currentDir, desiredDir);

			float angle = angleBetween * Mathf.Sign(cross.z);

			turnSpeed = Mathf.Clamp(angle * 10f, -MAX_TURN_SPEED, MAX_TURN_SPEED);
			transform.Rotate(0f, 0f, turnSpeed * TimeManager.deltaTime);
		}

		//movement
		float moveScale = HotFuncs.LerpScale(0f, 1f, 0.9f, 1.2f, Vector3.Dot(currentDir, desiredDir));

		transform.position += -transform.right * MOVE_SPEED * TimeManager.deltaTime * moveScale;

		//check lose
		Vector3 collisionPos = transform.position + transform.right * COLLISION_RADIUS;
		if(Physics2D.OverlapCircle(collisionPos, COLLISION_RADIUS, loseCollisionLayer))
		{
			#if !UNITY_EDITOR
			Analytics.CustomEvent("level" + levelIndex + " lost");
			#endif
			Go(LoseStart, LoseUpdate);
		}

		if(Physics2D.OverlapCircle(collisionPos, COLLISION_RADIUS, winCollisionLayer))
		{
			#if !UNITY_EDITOR
			Analytics.CustomEvent("level" + levelIndex + " completed", new System.Collections.Generic.Dictionary<string, object>()
			{
				{"stars", Pickup.starCount}
			});
			#endif
			Go(WinStart, WinUpdate);
		}

		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
		{
			#if !UNITY_EDITOR
			Analytics.CustomEvent("level" + levelIndex + " quit");
			#endif
			Go(LoseStart, LoseUpdate);
		}
	}

	IEnumerator LoseStart()
	{
		TouchManager.ControlsEnabled = false;
		TimeManager.timeScale = 0f;
		SoundManager.StopLoop(levelMusic, 0.5f);

		yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive("GameOver", 0f));

		yield break;
	}

	void LoseUpdate()
	{
		
	}

	IEnumerator WinStart()
	{
		TouchManager.ControlsEnabled = false;
		TimeManager.timeScale = 0f;


		PersistentData.levelStars[levelIndex] = Mathf.Max(PersistentData.levelStars[levelIndex], Pickup.starCount);
		PersistentData.highestLevelCompleted = Mathf.Max(levelIndex, PersistentData.highestLevelCompleted);

		if(!continueMusicOnWin)
		{
			SoundManager.StopLoop(levelMusic, 0.5f);
		}

		yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(winLevel, 0.66f));

		SceneLoadManager.UnloadScene(gameObject.scene);

		yield break;
	}

	void WinUpdate()
	{
		
	}
}
