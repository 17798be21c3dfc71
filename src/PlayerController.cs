/*
 * Drives one arena character, either mouse-controlled or AI-controlled, from spawn to death.
 * Initialize places it at random, resets its stats, picks its color by game mode and usually
 * starts a short spawn shield. UpdateMe scales its smoothing by Time.deltaTime, so it expects one
 * call per frame; it runs the AI state and eases rotation, hand bob and body pulse toward targets
 * set by Move and the animation helpers. Eaten food raises currentScore, and CheckInfo turns that
 * score into speed, size, knife speed and, for the human player, camera zoom. Knives are thrown in
 * turn by FireAttack, and enemy knife hits go through TakingDamage, which can hand score to the
 * killer, scatter pooled XP food and run the death sequence that either ends the game or schedules
 * an AI respawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
	public enum PlayerType
	{
		Player,
		AI
	}

	/// <summary>
	/// Friendly-fire rule in Teams mode: collisions and knife hits only count between different
	/// colors.
	/// </summary>
	public enum TeamModeColor
	{
		Blue,
		Red
	}

	/// <summary>
	/// Tag mode groups; a player killed in Tag mode respawns in its killer's color.
	/// </summary>
	public enum TagModeColor
	{
		Blue,
		Red,
		Green,
		Purple
	}

	[HideInInspector]
	public AiController aiController;

	[HideInInspector]
	public PlayerType playerType;

	[HideInInspector]
	public TeamModeColor currentTeamModeColor;

	/// <summary>
	/// Color to apply at the next Initialize in Tag mode; TakingDamage sets it to the killer's
	/// color.
	/// </summary>
	[HideInInspector]
	public TagModeColor temporaryTagModeColor;

	[HideInInspector]
	public TagModeColor currentTagModeColor;

	/// <summary>
	/// While true, Fire does nothing; FireAttack sets it after each throw, and ShieldOff clears it
	/// for AI players.
	/// </summary>
	public bool isFire;

	/// <summary>
	/// When set, Move only turns the character and applies no force.
	/// </summary>
	public bool onlyRotation;

	/// <summary>
	/// Set in Initialize when an AI gets extra hearts; it makes that spawn skip the shield and is
	/// cleared right away.
	/// </summary>
	public bool isChangeMode;

	public float timeAlive;

	public int totalKill;

	/// <summary>
	/// Kills since the last bonus heart; TakingDamage resets it after 2 or 3 kills.
	/// </summary>
	public int killCounter;

	public float rotationSpeed;

	public float startMovementSpeed;

	public float startKnifeSpeed;

	public float minMovementSpeed;

	public float maxPlayerSize;

	public float maxKnifeSpeed;

	public float currentKnifeSpeed;

	public float currentMovementSpeed;

	public float currentPlayerSize;

	public SpriteRenderer playerBodyRenderer;

	public SpriteRenderer eyeRenderer;

	/// <summary>
	/// Thrown in round-robin order through currentKnifeIndex.
	/// </summary>
	public Knife[] knives;

	public Transform characterTransform;

	public Transform handTransform;

	private Color currentColor;

	private Quaternion newRotation;

	private Vector2 newHandPosition;

	private Vector2 newPlayerSize;

	public int currentScore;

	public int maxScore;

	public string name;

	public TextMesh nickNameTextMesh;

	public Vector2 defaultKnifePosition;

	public Vector2 defaultKnifeSize;

	public Vector3 defaultKnifeRotation;

	/// <summary>
	/// CheckHealth shows hearthSprites[0..currentHealth-1], so this must stay within that array's
	/// length.
	/// </summary>
	public int currentHealth;

	[HideInInspector]
	public int playerIndex;

	/// <summary>
	/// Pool that FallXpFoods draws from; it needs at least one entry whenever a drop must reuse
	/// foods.
	/// </summary>
	[HideInInspector]
	public List<XpFood> myXpFoods = new List<XpFood>();

	public bool isHaveShield = true;

	[SerializeField]
	private LayerMask foodLayerMask;

	[SerializeField]
	private float defaultPlayerSize;

	[SerializeField]
	private Rigidbody2D rb;

	/// <summary>
	/// Number of foods dropped per death, and the divisor of the dropped score, so it must not be
	/// zero.
	/// </summary>
	[SerializeField]
	private int fallingXpFoodCount;

	[SerializeField]
	private Collider2D thisCollider;

	[SerializeField]
	private Color shieldColor;

	[SerializeField]
	private Transform heartPanel;

	[SerializeField]
	private GameObject[] hearthSprites;

	private int currentKnifeIndex;

	private bool isMove;

	private bool isDeath;

	/// <summary>
	/// Reads x and z as the plane's x and y, takes the unsigned angle from +x and mirrors it when z
	/// is negative to give 0 to 360. Example: (0, 0, -1) gives 90, then 360 - 90 = 270.
	/// </summary>
	private float GetAngle2DFloat(Vector3 vector)
	{
		Vector3 direction = new Vector2(vector.x * 360f, vector.z * 360f);
		direction.Normalize();
		float angle = Vector2.Angle(Vector2.right, direction);
		if (vector.z < 0f)
		{
			angle = 360f - angle;
		}
		return angle;
	}

	/// <summary>
	/// The cap is only checked before adding, so one gain can overshoot it: 999999990 + 20 stays
	/// 1000000010 until the next call clamps it.
	/// </summary>
	private void EatFood(int xp)
	{
		if (currentScore >= 999999999)
		{
			currentScore = 999999999;
		}
		else
		{
			currentScore += xp;
		}
		CheckInfo();
	}

	private void AiSpawnAgain()
	{
		gameObject.SetActive(true);
		Initialize();
	}

	/// <summary>
	/// Splits mScore evenly over fallingXpFoodCount foods with integer division, so the rounding
	/// call has nothing left to round: 100 over 8 foods gives 12 each and 4 points are lost.
	/// Inactive pool entries are used first, and any shortfall is filled with random entries, which
	/// may be active or repeated and are pulled to this position.
	/// </summary>
	private void FallXpFoods(int mScore)
	{
		if (mScore >= 0)
		{
			int freeXpFoodCount = 0;
			int xpPerFood = Mathf.RoundToInt(mScore / fallingXpFoodCount);
			List<XpFood> fallingXpFoods = new List<XpFood>();
			for (int i = 0; i < myXpFoods.Count; i++)
			{
				if (!myXpFoods[i].gameObject.activeInHierarchy && freeXpFoodCount < fallingXpFoodCount)
				{
					fallingXpFoods.Add(myXpFoods[i]);
					freeXpFoodCount++;
				}
			}
			if (freeXpFoodCount != fallingXpFoodCount)
			{
				int missingXpFoodCount = fallingXpFoodCount - freeXpFoodCount;
				for (int j = 0; j < missingXpFoodCount; j++)
				{
					fallingXpFoods.Add(myXpFoods[UnityEngine.Random.Range(0, myXpFoods.Count)]);
				}
			}
			for (int k = 0; k < fallingXpFoods.Count; k++)
			{
				// Toggling off then on re-runs the food's enable callbacks; its collider is left
				// disabled here.
				fallingXpFoods[k].gameObject.SetActive(false);
				fallingXpFoods[k].thisCollider.enabled = false;
				fallingXpFoods[k].gameObject.SetActive(true);
				fallingXpFoods[k].xpValue = xpPerFood;
				fallingXpFoods[k].transform.position = transform.position;
				// Integer Range, so whole degrees 0 to 359 and an impulse of 10 to 34.
				float angle = UnityEngine.Random.Range(0, 360);
				Vector2 direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
				int force = UnityEngine.Random.Range(10, 35);
				fallingXpFoods[k].rb.AddForce(direction * force, ForceMode2D.Impulse);
			}
		}
	}

	/// <summary>
	/// Hides the hand, polls every 0.05 s until the fade reports done, then deactivates the object.
	/// The human player's path re-enables pause and ends the game with the score from before death,
	/// while an AI respawns through AiSpawnAgain after 8 seconds.
	/// </summary>
	private IEnumerator DeathAnimation(int lastScore)
	{
		handTransform.gameObject.SetActive(false);
		bool mIsAnimFinish = false;
		StartCoroutine(ScaleColorAnimation(playerBodyRenderer, eyeRenderer, delegate(bool x)
		{
			mIsAnimFinish = x;
		}));
		while (!mIsAnimFinish)
		{
			yield return new WaitForSeconds(0.05f);
		}
		gameObject.SetActive(false);
		if (playerType == PlayerType.Player)
		{
			InGameUIManager.instance.pauseButton.interactable = true;
			GameManager.instance.EndGame(lastScore, totalKill, timeAlive);
		}
		else
		{
			aiController.OnDeath();
			Invoke("AiSpawnAgain", 8f);
		}
	}

	/// <summary>
	/// t rises by 0.75 per second, so the fade lasts about 1.33 s. Alpha goes linearly from its
	/// starting value to 0, but the scale lerps from its current value toward 1.5 times the start
	/// each frame, which eases it in. The callback fires once the loop ends.
	/// </summary>
	private IEnumerator ScaleColorAnimation(SpriteRenderer animGo1, SpriteRenderer animGo2, Action<bool> isAnimFinish)
	{
		float mColorAlpha1 = animGo1.color.a;
		float mColorAlpha2 = animGo2.color.a;
		Vector2 mNewScale = characterTransform.transform.localScale * 1.5f;
		for (float t = 0f; t < 1f; t += Time.deltaTime * 0.75f)
		{
			if (animGo1 != null && animGo2 != null)
			{
				Color color = animGo1.color;
				color.a = Mathf.Lerp(mColorAlpha1, 0f, t);
				Color color2 = animGo2.color;
				color2.a = Mathf.Lerp(mColorAlpha2, 0f, t);
				animGo1.color = color;
				animGo2.color = color2;
				characterTransform.transform.localScale = Vector2.Lerp(characterTransform.transform.localScale, mNewScale, t);
			}
			yield return null;
		}
		isAnimFinish(true);
	}

	/// <summary>
	/// Blinks in a 0.24 s cycle and restarts itself while the shield lasts; the last cycle ends on
	/// currentColor.
	/// </summary>
	private IEnumerator ShieldAnimation()
	{
		yield return new WaitForSeconds(0.12f);
		playerBodyRenderer.color = shieldColor;
		yield return new WaitForSeconds(0.12f);
		playerBodyRenderer.color = currentColor;
		if (isHaveShield)
		{
			StartCoroutine(ShieldAnimation());
		}
	}

	/// <summary>
	/// Eight 0.12 s steps, about 0.96 s: four white flashes, ending on currentColor because the
	/// last step is odd.
	/// </summary>
	private IEnumerator TakeDamageAnimation()
	{
		for (int i = 0; i < 8; i++)
		{
			if (i % 2 == 0)
			{
				playerBodyRenderer.color = Color.white;
			}
			else
			{
				playerBodyRenderer.color = currentColor;
			}
			yield return new WaitForSeconds(0.12f);
		}
	}

	/// <summary>
	/// Flips the target only when the hand sits exactly at 0.3 or 1. That works because MoveTowards
	/// in UpdateMe lands exactly on its target; in between, the target is left unchanged.
	/// </summary>
	private void HandAnimation()
	{
		if (handTransform.localPosition.y == 0.3f)
		{
			newHandPosition.y = 1f;
		}
		else if (handTransform.localPosition.y == 1f)
		{
			newHandPosition.y = 0.3f;
		}
	}

	/// <summary>
	/// Same exact-match ping-pong for the body pulse, between scale 1 and 1.1.
	/// </summary>
	private void MoveAnimation()
	{
		if (playerBodyRenderer.transform.localScale.x == 1f)
		{
			newPlayerSize = new Vector2(1.1f, 1.1f);
		}
		else if (playerBodyRenderer.transform.localScale.x == 1.1f)
		{
			newPlayerSize = new Vector2(1f, 1f);
		}
	}

	/// <summary>
	/// Runs shieldTime seconds after Initialize; for an AI, clearing isFire is what first allows it
	/// to throw.
	/// </summary>
	private void ShieldOff()
	{
		isHaveShield = false;
		if (playerType == PlayerType.AI)
		{
			isFire = false;
		}
	}

	/// <summary>
	/// Turning the collider off stops further hits and pickups. StopCoroutine by name only stops
	/// coroutines started by name, which is how Fire starts FireAttack.
	/// </summary>
	private void OnDeath(int lastScore)
	{
		isDeath = true;
		thisCollider.enabled = false;
		currentMovementSpeed = 0f;
		StopCoroutine("FireAttack");
		if (playerType == PlayerType.Player)
		{
			InGameUIManager.instance.pauseButton.interactable = false;
		}
		DeathKnives();
		StartCoroutine(DeathAnimation(lastScore));
	}

	/// <summary>
	/// The player, knife and block checks are independent ifs; each applies its own team rule for
	/// the current mode.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			PlayerController otherPlayer = collision.gameObject.GetComponent<PlayerController>();
			switch (GameManager.instance.currentGameMode)
			{
			case GameManager.GameMode.FFA:
				BouncingEffect(collision, 25f);
				break;
			case GameManager.GameMode.Teams:
				if (otherPlayer.currentTeamModeColor != currentTeamModeColor)
				{
					BouncingEffect(collision, 25f);
				}
				break;
			case GameManager.GameMode.Tag:
				if (otherPlayer.currentTagModeColor != currentTagModeColor)
				{
					BouncingEffect(collision, 25f);
				}
				break;
			}
		}
		if (collision.gameObject.CompareTag("Knife"))
		{
			// The knife's owner is passed in, so TakingDamage takes its attacker path with shield,
			// hearts and kill credit.
			PlayerController playerController = collision.gameObject.GetComponent<Knife>().playerController;
			switch (GameManager.instance.currentGameMode)
			{
			case GameManager.GameMode.FFA:
				TakingDamage(playerController);
				break;
			case GameManager.GameMode.Teams:
				if (playerController.currentTeamModeColor != currentTeamModeColor)
				{
					TakingDamage(playerController);
				}
				break;
			case GameManager.GameMode.Tag:
				if (playerController.currentTagModeColor != currentTagModeColor)
				{
					TakingDamage(playerController);
				}
				break;
			}
		}
		// An AI on patrol that hits a block reverses its random walk direction.
		if (collision.gameObject.CompareTag("Block") && playerType == PlayerType.AI && aiController.currentState == aiController.patrolState)
		{
			aiController.patrolState.randomMovementVector *= -1f;
		}
	}

	/// <summary>
	/// Plain food is worth 1. XP food pays the player 90% and an AI 125%: an xpValue of 12 gives 11
	/// and 15.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.gameObject.CompareTag("Food"))
		{
			collider.gameObject.SetActive(false);
			EatFood(1);
		}
		if (collider.gameObject.CompareTag("XpFood"))
		{
			XpFood xpFood = collider.gameObject.GetComponent<XpFood>();
			collider.gameObject.SetActive(false);
			if (playerType == PlayerType.Player)
			{
				EatFood(Mathf.RoundToInt(xpFood.xpValue * 0.9f));
			}
			else
			{
				EatFood(Mathf.RoundToInt(xpFood.xpValue * 1.25f));
			}
		}
	}

	/// <summary>
	/// Same angle as GetAngle2DFloat, with a 90-degree offset between the movement angle and the
	/// character's rotation.
	/// </summary>
	private Quaternion GetAngle2DQuaternion(Vector3 vector)
	{
		Vector3 direction = new Vector2(vector.x * 360f, vector.z * 360f);
		direction.Normalize();
		float angle = Vector2.Angle(Vector2.right, direction);
		if (vector.z < 0f)
		{
			angle = 360f - angle;
		}
		return Quaternion.Euler(0f, 0f, angle + 90f);
	}

	/// <summary>
	/// Keeps a thrown knife from hitting its own thrower.
	/// </summary>
	private void IgnoreKnife(Knife mCurrentKnife)
	{
		Physics2D.IgnoreCollision(thisCollider, mCurrentKnife.thisCollider);
	}

	/// <summary>
	/// Restores full alpha, hides every knife under the hand, then shows only the one at
	/// currentKnifeIndex.
	/// </summary>
	private void InitKnives()
	{
		for (int i = 0; i < knives.Length; i++)
		{
			Color color = knives[i].thisRenderer.color;
			color.a = 1f;
			knives[i].thisRenderer.color = color;
			knives[i].gameObject.SetActive(false);
			knives[i].transform.SetParent(handTransform);
		}
		CheckCurrentKnife();
	}

	private void DeathKnives()
	{
		for (int i = 0; i < knives.Length; i++)
		{
			knives[i].transform.SetParent(handTransform);
			knives[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds the mouse offset as x/z, the layout Move and the angle helpers expect; a left click
	/// fires.
	/// </summary>
	private void WebController()
	{
		Vector3 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Vector3 inputVector = new Vector3(mouseWorldPosition.x - transform.position.x, 0f, mouseWorldPosition.y - transform.position.y);
		Move(inputVector);
		if (Input.GetMouseButtonDown(0))
		{
			Fire();
		}
	}

	/// <summary>
	/// Hides all hearts and then shows the first currentHealth; with exactly two hearts the panel
	/// shifts 1 unit in x.
	/// </summary>
	private void CheckHealth()
	{
		for (int i = 0; i < hearthSprites.Length; i++)
		{
			hearthSprites[i].SetActive(false);
		}
		for (int j = 0; j < currentHealth; j++)
		{
			hearthSprites[j].SetActive(true);
		}
		if (currentHealth == 2)
		{
			heartPanel.transform.localPosition = new Vector2(1f, heartPanel.localPosition.y);
		}
		else
		{
			heartPanel.transform.localPosition = new Vector2(0f, heartPanel.localPosition.y);
		}
	}

	/// <summary>
	/// Impulse of the given size pointing away from the first contact point. Angular velocity is
	/// saved and restored so the hit does not change the body's spin.
	/// </summary>
	private void BouncingEffect(Collision2D collision, float force)
	{
		Vector2 contactOffset = collision.contacts[0].point - (Vector2)transform.position;
		Vector2 bounceForce = ((Vector2)transform.position - collision.contacts[0].point).normalized * force;
		float angularVelocity = rb.angularVelocity;
		rb.AddForceAtPosition(bounceForce, contactOffset, ForceMode2D.Impulse);
		rb.angularVelocity = angularVelocity;
	}

	/// <summary>
	/// Zoom grows with size: 29 at maxPlayerSize, and 16.14 when the size is 1 below it.
	/// </summary>
	private void CheckCameraSize()
	{
		GameManager.instance.mainCamera.orthographicSize = 29f - (maxPlayerSize - currentPlayerSize) * 12.86f;
	}

	/// <summary>
	/// Shows the knife at currentKnifeIndex in the hand pose with physics off, so it moves with the
	/// hand.
	/// </summary>
	public void CheckCurrentKnife()
	{
		Knife knife = knives[currentKnifeIndex];
		knife.DisableCheck();
		knife.transform.SetParent(handTransform);
		knife.gameObject.SetActive(true);
		knife.transform.localPosition = defaultKnifePosition;
		knife.transform.localEulerAngles = defaultKnifeRotation;
		knife.transform.localScale = defaultKnifeSize;
		knife.rb.simulated = false;
	}

	public void Initialize()
	{
		// Random spawn point inside the area bounds with a 4-unit margin.
		Vector2 position = new Vector2(UnityEngine.Random.Range(GameManager.instance.areaRangeX[0] + 4, GameManager.instance.areaRangeX[1] - 4), UnityEngine.Random.Range(GameManager.instance.areaRangeY[0] + 4, GameManager.instance.areaRangeY[1] - 4));
		transform.position = position;
		currentPlayerSize = defaultPlayerSize;
		characterTransform.localScale = new Vector2(defaultPlayerSize, defaultPlayerSize);
		playerBodyRenderer.transform.localScale = Vector3.one;
		newPlayerSize = playerBodyRenderer.transform.localScale;
		newRotation = characterTransform.rotation;
		thisCollider.enabled = true;
		isHaveShield = true;
		isDeath = false;
		onlyRotation = false;
		currentKnifeIndex = 0;
		currentScore = 0;
		maxScore = 0;
		totalKill = 0;
		timeAlive = 0f;
		killCounter = 0;
		// Baseline is one heart; an AI has about a 40% chance (value > 0.6) of getting 2 or 3
		// instead.
		currentHealth = 1;
		handTransform.transform.localPosition = new Vector2(handTransform.transform.localPosition.x, 1f);
		newHandPosition = handTransform.localPosition;
		handTransform.gameObject.SetActive(true);
		Color color = eyeRenderer.color;
		color.a = 1f;
		eyeRenderer.color = color;
		CheckInfo();
		InitKnives();
		switch (GameManager.instance.currentGameMode)
		{
		case GameManager.GameMode.FFA:
			switch (playerType)
			{
			case PlayerType.Player:
			{
				// The player's skin color is stored per eye sprite, under the sprite name plus
				// "Color".
				string key = eyeRenderer.sprite.name + "Color";
				Color skinColor = PlayerPrefsX.GetColor(key);
				playerBodyRenderer.color = skinColor;
				break;
			}
			case PlayerType.AI:
				playerBodyRenderer.color = GameManager.instance.inGameObjectColors[UnityEngine.Random.Range(0, GameManager.instance.inGameObjectColors.Length)];
				// AI stats are seeded from 35% of the first player's score.
				GameManager.instance.SetRandomAiInfo(this, Mathf.RoundToInt(GameManager.instance.GetFirstPlayerScore() * 0.35f));
				if (UnityEngine.Random.value > 0.6)
				{
					currentHealth = UnityEngine.Random.Range(2, 4);
					isChangeMode = true;
				}
				break;
			}
			currentColor = playerBodyRenderer.color;
			break;
		case GameManager.GameMode.Teams:
			switch (currentTeamModeColor)
			{
			case TeamModeColor.Blue:
				playerBodyRenderer.color = GameManager.instance.teamModeBlueColor;
				break;
			case TeamModeColor.Red:
				playerBodyRenderer.color = GameManager.instance.teamModeRedColor;
				break;
			}
			currentColor = playerBodyRenderer.color;
			if (playerType == PlayerType.AI)
			{
				GameManager.instance.SetRandomAiInfo(this, Mathf.RoundToInt(GameManager.instance.GetFirstPlayerScore() * 0.35f));
				if (UnityEngine.Random.value > 0.6)
				{
					currentHealth = UnityEngine.Random.Range(2, 4);
					isChangeMode = true;
				}
			}
			break;
		case GameManager.GameMode.Tag:
			// Adopts the color chosen at the last death, or the preset color on first spawn.
			currentTagModeColor = temporaryTagModeColor;
			switch (currentTagModeColor)
			{
			case TagModeColor.Blue:
				playerBodyRenderer.color = GameManager.instance.tagModeBlueColor;
				break;
			case TagModeColor.Red:
				playerBodyRenderer.color = GameManager.instance.tagModeRedColor;
				break;
			case TagModeColor.Green:
				playerBodyRenderer.color = GameManager.instance.tagModeGreenColor;
				break;
			case TagModeColor.Purple:
				playerBodyRenderer.color = GameManager.instance.tagModePurpleColor;
				break;
			}
			currentColor = playerBodyRenderer.color;
			if (playerType == PlayerType.AI)
			{
				GameManager.instance.SetRandomAiInfo(this, 1500);
				if (UnityEngine.Random.value > 0.6)
				{
					currentHealth = UnityEngine.Random.Range(2, 4);
					isChangeMode = true;
				}
			}
			break;
		}
		float shieldTime = 0f;
		switch (playerType)
		{
		case PlayerType.Player:
			// The player's name comes from the menu input field; an AI keeps the name
			// SetRandomAiInfo gave it.
			name = MenuUIManager.instance.nameInputField.text;
			nickNameTextMesh.gameObject.SetActive(true);
			nickNameTextMesh.text = name;
			shieldTime = 1.5f;
			isFire = false;
			rotationSpeed = 8f;
			break;
		case PlayerType.AI:
			nickNameTextMesh.gameObject.SetActive(true);
			nickNameTextMesh.text = name;
			aiController.Initialize();
			shieldTime = 1.5f;
			isFire = true;
			CancelInvoke("AiSpawnAgain");
			break;
		}
		// An AI with extra hearts spawns without a shield and can throw at once; every other spawn
		// gets a 1.5 s shield that blinks until ShieldOff.
		if (!isChangeMode)
		{
			StartCoroutine(ShieldAnimation());
			Invoke("ShieldOff", shieldTime);
		}
		else
		{
			isFire = false;
			isHaveShield = false;
			isChangeMode = false;
		}
		nickNameTextMesh.color = currentColor;
		CheckHealth();
	}

	/// <summary>
	/// At these rates the hand covers its 0.7-unit swing in about 0.32 s and the body pulse 1 to
	/// 1.1 in about 0.22 s.
	/// </summary>
	public void UpdateMe()
	{
		if (isMove)
		{
			HandAnimation();
			MoveAnimation();
		}
		if (playerType == PlayerType.Player)
		{
			timeAlive += Time.deltaTime;
		}
		else if (aiController.currentState != null)
		{
			aiController.currentState.UpdateState();
		}
		characterTransform.rotation = Quaternion.SlerpUnclamped(characterTransform.rotation, newRotation, Time.deltaTime * rotationSpeed);
		handTransform.localPosition = Vector2.MoveTowards(handTransform.localPosition, newHandPosition, Time.deltaTime * 2.2f);
		playerBodyRenderer.transform.localScale = Vector2.MoveTowards(playerBodyRenderer.transform.localScale, newPlayerSize, Time.deltaTime * 0.45f);
	}

	/// <summary>
	/// Zero input stops the bob animations. Otherwise the character turns toward the input and,
	/// unless onlyRotation is set, gets an impulse scaled by deltaTime.
	/// </summary>
	public void Move(Vector3 inputVector)
	{
		if (inputVector != Vector3.zero)
		{
			if (!onlyRotation)
			{
				isMove = true;
				Vector2 direction = Quaternion.AngleAxis(GetAngle2DFloat(inputVector), Vector3.forward) * Vector3.right;
				rb.AddForce(direction * currentMovementSpeed * Time.deltaTime, ForceMode2D.Impulse);
				newRotation = GetAngle2DQuaternion(inputVector);
			}
			else
			{
				isMove = false;
				newRotation = GetAngle2DQuaternion(inputVector);
			}
		}
		else
		{
			isMove = false;
		}
	}

	/// <summary>
	/// Stats are recomputed only while alive, but the player's score text and camera always
	/// refresh. Example: +1000 score lowers speed by 1.4, raises size by 0.03 and knife speed by
	/// 15, then each is clamped. The player's 10% and 13% bonuses are applied after clamping, so
	/// they can pass the max or min.
	/// </summary>
	public void CheckInfo()
	{
		if (!isDeath)
		{
			if (maxScore < currentScore)
			{
				maxScore = currentScore;
			}
			currentMovementSpeed = startMovementSpeed - currentScore * 0.0014f;
			currentPlayerSize = defaultPlayerSize + currentScore * 0.00003f;
			currentKnifeSpeed = startKnifeSpeed + currentScore * 0.015f;
			if (currentMovementSpeed < minMovementSpeed)
			{
				currentMovementSpeed = minMovementSpeed;
			}
			if (currentPlayerSize > maxPlayerSize)
			{
				currentPlayerSize = maxPlayerSize;
			}
			if (currentKnifeSpeed > maxKnifeSpeed)
			{
				currentKnifeSpeed = maxKnifeSpeed;
			}
			if (playerType == PlayerType.Player)
			{
				currentKnifeSpeed *= 1.1f;
				currentMovementSpeed *= 1.13f;
			}
			characterTransform.localScale = new Vector2(currentPlayerSize, currentPlayerSize);
		}
		if (playerType == PlayerType.Player)
		{
			InGameUIManager.instance.CheckScoreText();
			CheckCameraSize();
		}
	}

	/// <summary>
	/// With no attacker the character dies at once, shield or not, dropping 15% of its score as
	/// food. With an attacker, the shield blocks the hit; otherwise one heart is lost and only the
	/// last heart kills. A kill on 1000 points gives the killer 480, scatters 150 and discards the
	/// rest. The killer earns a heart after 2 kills at one heart, or 3 kills with more.
	/// </summary>
	public void TakingDamage(PlayerController otherPlayer = null)
	{
		if (otherPlayer == null)
		{
			int lastScore = currentScore;
			currentScore = 0;
			FallXpFoods(Mathf.RoundToInt(lastScore * 0.15f));
			OnDeath(lastScore);
		}
		else if (!isHaveShield)
		{
			currentHealth--;
			CheckHealth();
			if (currentHealth < 1)
			{
				otherPlayer.killCounter++;
				if (otherPlayer.currentHealth == 1 && otherPlayer.killCounter >= 2)
				{
					otherPlayer.killCounter = 0;
					otherPlayer.IncreaseHealth();
				}
				else if (otherPlayer.currentHealth > 1 && otherPlayer.killCounter >= 3)
				{
					otherPlayer.killCounter = 0;
					otherPlayer.IncreaseHealth();
				}
				if (otherPlayer.playerType == PlayerType.Player)
				{
					InGameUIManager.instance.ShowBloodImage();
					InGameUIManager.instance.ShowCustomNotification(InGameUIManager.NotificationType.KillNotification, name, TagModeColor.Red);
					otherPlayer.totalKill++;
				}
				int lastScore = currentScore;
				currentScore = 0;
				otherPlayer.EatFood(Mathf.RoundToInt(lastScore * 0.48f));
				FallXpFoods(Mathf.RoundToInt(lastScore * 0.15f));
				switch (GameManager.instance.currentGameMode)
				{
				case GameManager.GameMode.FFA:
					break;
				case GameManager.GameMode.Teams:
					break;
				case GameManager.GameMode.Tag:
					temporaryTagModeColor = otherPlayer.currentTagModeColor;
					break;
				}
				OnDeath(lastScore);
			}
			else
			{
				StartCoroutine(TakeDamageAnimation());
			}
		}
	}

	/// <summary>
	/// Started by name so OnDeath can stop it by name.
	/// </summary>
	public void Fire()
	{
		if (!isDeath && !isFire)
		{
			StartCoroutine("FireAttack");
		}
	}

	/// <summary>
	/// An AI waits 0.22 to 0.6 s and then rechecks isFire. The knife is launched along its own up
	/// axis and moved under knivesParent so it stops following the hand, and the index then wraps
	/// to the next knife.
	/// </summary>
	public IEnumerator FireAttack()
	{
		if (playerType == PlayerType.AI)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.22f, 0.6f));
		}
		if (!isFire)
		{
			Knife currentKnife = knives[currentKnifeIndex];
			currentKnife.rb.simulated = true;
			currentKnife.rb.velocity = Vector2.zero;
			Vector2 force = new Vector2(currentKnife.transform.up.x, currentKnife.transform.up.y) * currentKnifeSpeed;
			currentKnife.rb.AddForce(force);
			currentKnife.transform.SetParent(GameManager.instance.knivesParent);
			currentKnife.thisCollider.enabled = true;
			IgnoreKnife(currentKnife);
			currentKnife.Initialize();
			isFire = true;
			currentKnifeIndex++;
			if (currentKnifeIndex > knives.Length - 1)
			{
				currentKnifeIndex = 0;
			}
		}
	}

	/// <summary>
	/// Capped at the number of heart sprites; at the cap the display is not refreshed.
	/// </summary>
	public void IncreaseHealth()
	{
		if (currentHealth >= hearthSprites.Length)
		{
			currentHealth = hearthSprites.Length;
			return;
		}
		currentHealth++;
		CheckHealth();
	}
}
