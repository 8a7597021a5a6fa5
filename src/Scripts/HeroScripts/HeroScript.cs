using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The parent of any "hero"-type characters
/// </summary>
public class HeroScript : MonoBehaviour {
	
	/// <summary>
	/// A static reference to a singleton hero -- only one can exist at a time
	/// </summary>
	public static HeroScript CurrentHero = null;
	
	#region TIMERS
	
	//the time it takes the hero to finish squishing after landing during the intro
	const float squishTime = 0.6f;

	//the maximum distance away from a hero that we save movement history
	const int historycap = 400;

	//how often we should clean the list of movement history if it is longer than history cap
	const int intervalClean = 300;

	//part of the parent update loop where the hero is input-listening, but not quite running around yet
	[HideInInspector] public bool startMoving = false;
	protected float currentSpeed;

	//a place to store a particular type of cached animator component
	[HideInInspector] public Animator anim = null;
	#endregion

	#region BOOLS AND INTS
	//to be overridden by children if they should not change the rotation when changing direction
	protected bool noRotate = false;

	//whether the hero is protected from bounce and shot damage
	protected bool bounceProtect = false;
	protected bool shotProtect = false;
	
	//the number of eggs that this hero keeps when its tail is scattered (normally zero)
	protected int maintainCount = 0;
	
	public bool DoWights = false;
	public bool AbilityRequiresAttack = false;
	#endregion

	#region FLOATS
	
	//the total damage taken by running straight into an enemy and bouncing off
	private float bounceDamageCheck = 0;

	//an offset for how far apart the train should be
	protected int tailGap = 0;

	#endregion
	#region COMMANDS
	//public commands to be read by various game mechanics
	public static bool AttackCommand = false;
	public static bool AbilityCommand = false;
	private bool doAttackCommand = false;
	private bool doAbilityCommand = false;
	#endregion

	#region IDLE STUFF
	//the falling offset for use during both defeat and death
	private float fallingOffset = 0;
	private float fallingChange = 6;
	
	//flags used to state how the hero is defeated
	private bool falling = false;
	private bool isDead = false;
	
	private float deadKnockback = 2;
	#endregion
	#region SOUNDS
	
	public AudioClip deathSound;
	public AudioClip fallSound;
	#endregion
	#region INT PROPERTIES
	private int _Health = 5;
	
	/// <summary>
	/// The hero's level, used to scale its abilities
	/// </summary>
	[HideInInspector] public int Level = 0;

	/// <summary>
	/// The setter for health is important, because it will set the isDead flag if health is zero or less
	/// </summary>
	[HideInInspector] public int Health {
		get {
			return _Health;
		}
		set {
			// On play level 1 and in the tutorial, any assignment refills health to HealthMax, so
			// the hero cannot die there.
			if (SaveContainer.PlayLevel != 1 && !TutorialHandler.OnTutorial) {
				_Health = value;
				// The isDead check keeps StartDying from running twice.
				if (!isDead && _Health <= 0) {
					isDead = true;
					StartDying();
				}
			} else {
				_Health = HealthMax;
			}
		}
	}

	//a cap on health
	[HideInInspector] public int HealthMax = 5;
	
	//reference the dying flag
	public bool IsDead {
		get {
			return isDead;
		}
	}
	
	//cache an extra reference to the renderer (in case the other objects exist in the renderer spot)
	[HideInInspector] public Renderer mainRenderer;
	#endregion
	#region MISC
	/// <summary>
	/// The holder for the shadow
	/// </summary>
	private GameObject shadow = null;

	private List<Vector3> MovementHistory = new List<Vector3>();
	private List<Vector3> PositionHistory = new List<Vector3>();
	[HideInInspector] public Vector3 positionVector = Vector3.zero;
	private Vector3 lastPosition = Vector3.zero;
	[HideInInspector] public Vector3 targetDirection = Vector3.back;
	[HideInInspector] private Vector3 nextDirection = Vector3.back;
	[HideInInspector] public Vector3 previousHeldDirection = Vector3.back;
	private float remainingPath = 1;

	protected float standardSpeed = 4;
	protected float useSpeed = 4;
	
	//whether troops are still left to send out
	[HideInInspector] public bool someLeft = false;

	private List<HeroArrow> HeroArrows = new List<HeroArrow>();
	#endregion


	#region MISC PROPERTIES
	//whether the hero is retracking
	public bool IsRetracking {
		get {
			if (previousHeldDirection != targetDirection) {
				return false;
			} else {
				return false;
			}
		}
	}

	//movement speed
	public float StandardSpeed {
		get {
			return standardSpeed;
		}
	}
	public float UseSpeed {
		get {
			return useSpeed;
		}
		set {
			useSpeed = value;
		}
	}
	//immune?
	public bool BounceProtect {
		get {
			return bounceProtect;
		}
		set {
			bounceProtect = value;
		}
	}
	public bool ShotProtect {
		get {
			return shotProtect;
		}
		set {
			shotProtect = value;
		}
	}
	#endregion

	private void Awake() {
		anim = GetComponentInChildren<Animator>();
		positionVector = transform.position;
		lastPosition = positionVector;
		if (MainGameController.GameState == MainGameState.Idle || MainGameController.GameState == MainGameState.SaveMeIntro) {
			introSettle = false;
			// The hero starts 10 units up so that ManageIntro can drop it onto the board during
			// the intro.
			transform.position += Vector3.up * 10;
			anim.SetTrigger("fall");
		}
		if (GetComponentInChildren<CharacterShadow>()) {
			shadow = GetComponentInChildren<CharacterShadow>().gameObject;
		}
		AbilityMax = 19f;
		AbilityCD = AbilityMax;
		mainRenderer = anim.transform.GetChild(0).GetComponent<Renderer>();
	}

	public virtual void SetCustom() {

	}

	private void Update() {
		HandleInput();
		anim.enabled = MainGameController.isGameAnimEnabled();
		// The static commands are latched into instance flags and cleared every frame. A press
		// therefore waits until ConsiderAttack runs in InMotion.
		if (AttackCommand) {
			doAttackCommand = true;
		}
		if (AbilityCommand) {
			doAbilityCommand = true;
		}
		AttackCommand = false;
		AbilityCommand = false;
		if (MainGameController.GameState == MainGameState.InMotion) {
			CustomStep();
			HandleSpeed();
			MoveAlong();
			FaceDirection();
			ConsiderAttack();
		} else if (MainGameController.GameState == MainGameState.DefeatPan) {
			HandleDying();
			HandleFalling();
		}
		ManageIntro();
		if (shadow) {
			shadow.transform.position = MainGameController.NoY(transform.position);
		}
		
		foreach (HeroArrow currArrow in HeroArrows) {
			if (currArrow) {
				var vectorBetween = currArrow.pointTowards - transform.position;
				// The angle is yaw in degrees, with +z at 0 and +x at 90, matching DirectionValue.
				float angleBetween = Mathf.Atan2(vectorBetween.x, vectorBetween.z) * Mathf.Rad2Deg;
				currArrow.transform.rotation = Quaternion.Euler(0, angleBetween, 0);
				currArrow.transform.position = MainGameController.NoY(transform.position);
			}
		}

		//handle bounce damage
		bounceDamageCheck = Mathf.Max(bounceDamageCheck - Time.deltaTime * 2, 0);
		// Every bounce adds 1 to this count, including damage-free edge bounces and protected
		// bounces, and it decays by 2 per second. About seven quick bounces go past 6 and kill the
		// hero even while protected.
		if (bounceDamageCheck > 6 && !isDead) {
			isDead = true;
			StartDying(false);
		}
		
		//trim the movement history periodically
		if (Time.frameCount % HeroScript.intervalClean == 0) {
			// Trimming only runs every 300 frames, so the history can grow past 400 in between.
			// The oldest entries sit at the end and are removed there. Both lists get the same
			// insertions, so their counts match.
			if (MovementHistory.Count > HeroScript.historycap) {
				MovementHistory.RemoveRange(HeroScript.historycap, MovementHistory.Count - HeroScript.historycap);
				PositionHistory.RemoveRange(HeroScript.historycap, PositionHistory.Count - HeroScript.historycap);
			}
		}

		//blink the sprite red when being hurt
		if (redTime > 0) {
			redTime = Mathf.Max(0, redTime - Time.deltaTime);
			// With 0.7 and 0.35, the sprite is red while redTime is above 0.35, then white for the
			// final 0.35 seconds.
			if (redTime == 0 || Mathf.Floor(redTime / redSwitchTime) % 2 == 0) {
				mainRenderer.material.color = new Color(1, 1, 1);
			} else {
				mainRenderer.material.color = new Color(1, 0.5f, 0.5f);
			}
		}
	}

	protected virtual	void CustomStep() {

	}

	//logic for starting squashed and lerping to position
	bool introSettle = true;
	bool squishSettle = true;
	private void ManageIntro() {
		if (MainGameController.GameState == MainGameState.LevelIntro || MainGameController.GameState == MainGameState.SaveMeIntro) {
			if (!introSettle) {
				// The hero drops at 12 units per second, so the 10-unit lift from Awake lands in
				// about 0.83s. MoveTowards returns the target exactly, so the == 0 check is
				// reached.
				transform.position = Vector3.MoveTowards(transform.position, MainGameController.NoY(transform.position), Time.deltaTime * 12);
				if (transform.position.y == 0) {
					introSettle = true;
					transform.position = MainGameController.NoY(transform.position);
					introSettle = true;
					currentSquishTime = 0;
					squishSettle = false;
					anim.SetTrigger("forceIdle");
				}
			}
			if (!squishSettle) {
				currentSquishTime += Time.deltaTime;
				// With squishTime 0.6, the height reaches 0.5 at 0.15s and bottoms out at 0.3 at
				// 0.3s. It returns to 1 at 0.6s.
				float currY = Mathf.Max(1 - Mathf.PingPong((currentSquishTime * 2) / HeroScript.squishTime, 1), 0.3f);
				transform.localScale = new Vector3(1, currY, 1);
				if (currentSquishTime >= HeroScript.squishTime) {
					squishSettle = true;
					transform.localScale = Vector3.one;
				}
			}
		} else {
			// If the intro state ends early, the hero lands and unsquishes at once instead of
			// staying mid-air.
			if (!introSettle) {
				transform.position = MainGameController.NoY(transform.position);
				introSettle = true;
			}
			if (!squishSettle) {
				transform.localScale = Vector3.one;
				squishSettle = true;
			}
		}
	}

	/*
	 * We iterate through a 0-1 amount (remaining path) in order to change directions instantly if we hit a corner.
	 */
	private void MoveAlong() {
		float distance = Time.deltaTime * currentSpeed;
		// Each loop pass crosses one cell boundary. For example, with remainingPath 0.3 and
		// distance 1.5, it crosses at 0.3 and again at 1.3, leaving 0.2 to move, so remainingPath
		// ends at 0.8.
		while (distance > remainingPath) {
			// The position snaps to the previous cell plus one unit step, so cell positions stay
			// whole even if per-frame movement drifts.
			positionVector = lastPosition + targetDirection;
			lastPosition = positionVector;
			// Both histories insert at index 0, so the newest entry comes first.
			// MovementHistory[k] is the step that led from PositionHistory[k + 1] to
			// PositionHistory[k].
			PositionHistory.Insert(0, positionVector);
			MovementHistory.Insert(0, targetDirection);
			EggsCompleteMove();
			// A queued turn counts as a swipe only when it actually takes effect, at a cell
			// boundary.
			if (targetDirection != nextDirection) {
				TutorialHandler.SwipeListens++;
				StatContainer.AddSwipe();
			}
			previousHeldDirection = targetDirection;
			targetDirection = nextDirection;
			distance -= remainingPath;
			remainingPath = 1;
		}
		positionVector += targetDirection * distance;
		remainingPath -= distance;
		if (IsRetracking) {
			transform.position = Vector3.MoveTowards(transform.position, positionVector, distance * 1.1f);
		} else {
			transform.position = positionVector;
		}
		EggsMoveAlong(distance);
	}
	private void EggsCompleteMove() {
		for (int ii = 0; ii < Eggs.Count; ii++) {
			// An egg stays put until the history is deep enough to hold a cell for its slot.
			if (PositionHistory.Count > ii + 1 + tailGap) {
				Eggs[ii].CompleteMove(PositionHistory[ii + 1 + tailGap], MovementHistory[ii + tailGap]);
			}
		}
	}
	private void EggsMoveAlong(float distance) {
		for (int ii = 0; ii < Eggs.Count; ii++) {
			if (PositionHistory.Count > ii + 1 + tailGap) {
				// Egg ii walks from the cell ii + 1 + tailGap back along the step that left it, at
				// the hero's progress through its cell. With tailGap 0, egg 0 therefore trails the
				// hero by exactly one cell.
				Eggs[ii].MoveAlong(PositionHistory[ii + 1 + tailGap] + (MovementHistory[ii + tailGap] * (1 - remainingPath)), MovementHistory[ii + tailGap], distance);
			}
		}
	}

	//handling for accel/decel on start and turn
	private void HandleSpeed() {
		if (startMoving) {
			// Speed changes by at most 8 units per second per second. Over a 0.275s dash it gains
			// at most 2.2 of the 2.75 bonus.
			currentSpeed = Mathf.MoveTowards(currentSpeed, useSpeed + (dashTime > 0 ? dashMaxPower : 0), Time.deltaTime * 8);
			if (!anim.GetBool("walking")) {
				anim.SetBool("walking", true);
			}
			// The cooldown only refills while moving and is clamped to AbilityMax, so the exact
			// equality check in ConsiderAttack can be met.
			AbilityCD = Mathf.Min(AbilityMax, AbilityCD + Time.deltaTime);
			dashTime = Mathf.Max(dashTime - Time.deltaTime, 0);
		}
	}

	//change the hero's nextDirection property from input
	private void HandleInput() {
		if (InputHandler.InDirection != Vector3.zero && MainGameController.GameState == MainGameState.InMotion) {
			// Reversing straight into the tail is refused and shows a warning instead.
			if (InputHandler.InDirection != targetDirection * -1) {
				// Pressing the current direction again after a lift triggers a dash. LiftCheck is
				// consumed below, so a held input cannot re-dash.
				if (InputHandler.InDirection == targetDirection && InputHandler.LiftCheck) {
					dashTime = dashMaxTime;
				}
				nextDirection = InputHandler.InDirection;
			} else {
				MainGameController.TutorialNoBackWarning();
			}
			InputHandler.LiftCheck = false;
		}
	}

	//MUST be done in update to look smooth -- rotate the gameObject independent of the animal inside it
	private void FaceDirection() {
		if (!noRotate) {
			float currentDeg = transform.eulerAngles.y;
			float targetDeg = DirectionValue();
			// At 480 degrees per second, a 90-degree turn takes about 0.19s.
			float useDeg = Mathf.MoveTowardsAngle(currentDeg, targetDeg, Time.deltaTime * (480));
			transform.rotation = Quaternion.Euler(0, useDeg, 0);
		}
	}

	//get a degree number to represent the current target direction
	protected float DirectionValue() {
		float deg = Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg;
		return deg;
	}

	/// <summary>
	/// Mostly in charge of ending the movement system, running into things and being defeated
	/// </summary>
	private void OnTriggerEnter(Collider col) {
		if (MainGameController.GameState == MainGameState.InMotion) {
			string tag = col.gameObject.tag;
			if (tag == "Obstacle" || tag == "Defense" || tag == "Fence") {
				BounceOff();
			} else if (tag == "Edge") {
				Edge edge = col.gameObject.GetComponent<Edge>();
				if (edge.safety) {
					BounceOff(false);
					edge.DoReplace();
				} else {
					StartFalling();
				}
			} else if (tag == "Troop") {
				TroopScript toc = col.gameObject.GetComponent<TroopScript>();
				switch (toc.state) {
					case TroopState.NotCollected: {
							CollectEgg(toc);
							break;
						}
					case TroopState.InLine: {
							HitTail();
							break;
						}
				}
			} else if (tag == "Projectile") {
				Projectile proj = col.gameObject.GetComponent<Projectile>();
				if (proj.heroTarget == this) {
					TakeShotDamage();
					proj.HitHero();
				}
			
			} else if (tag == "Bonus") {
				BonusGem gem = col.gameObject.GetComponent<BonusGem>();
				gem.BeCollected();
			}
		}
	}

	/// <summary>
	/// Puts an egg into the tail behind the toon and gives it a path to follow
	/// </summary>
	private void CollectEgg(TroopScript col, bool playSound = true) {
		// The beserker counts toward pickup stats but never joins the tail.
		if (!col.isTheBeserker) {
			Eggs.Add(col);
			col.PickUp(playSound);
			StatContainer.AddTroopsCollected();
			StatContainer.AddLongestChain(Eggs.Count);
		} else {
			col.PickUp(playSound);
			StatContainer.AddTroopsCollected();
		}
	}

	/// <summary>
	/// What happens if we collide with our tail
	/// </summary>
	private void HitTail() {
		// Running into the tail does nothing while a send-out is still in progress.
		if (!someLeft) {
			ScatterTroops();
		}
	}

	/// <summary>
	/// Scatter the troops in the tail, keeping maintainCount of them unless forced
	/// </summary>
	private void ScatterTroops(bool forceAll = false) {
		int ii = Eggs.Count;
		// Eggs are scattered from the end of the tail, so the first maintainCount eggs stay when
		// the call is not forced.
		while (ii > (forceAll ? 0 : maintainCount)) {
			Eggs[ii - 1].Scatter();
			Eggs.RemoveAt(ii - 1);
			ii--;
		}
	}

	/// <summary>
	/// What happens when we hit something that counts as a wall -- reverse direction
	/// </summary>
	private void BounceOff(bool doDamage = true) {
		// Setting nextDirection as well drops any queued turn. The hero restarts its current cell
		// in reverse from lastPosition.
		targetDirection *= -1;
		nextDirection = targetDirection;
		positionVector = lastPosition;
		remainingPath = 1;
		bounceDamageCheck += 1;
		
		if (doDamage)
		{
			TakeBounceDamage();
		}
	}
	
	//start falling off the wall -- note this doesn't do any kind of physics, it just simulates it with fakey gravity
	private void StartFalling() {
		MainGameController.Controller.StartFalling();
		anim.SetTrigger("fall");
		falling = true;
		fallingChange = 6;
		SoundTool.PlaySound(fallSound, false);
		CharacterShadow shadow = gameObject.GetComponentInChildren<CharacterShadow>();
		if (shadow) {
			Destroy(shadow.gameObject);
		}
		ClearAllArrows();
		// Falling off the edge scatters every egg, ignoring maintainCount.
		ScatterTroops(true);
	}

	//the "physics" engine for falling basically uses your last move plus an even faster downward velocity
	private void HandleFalling() {
		if (falling) {
			// The hero keeps half its speed forward. Vertical speed starts at 0 under an
			// acceleration of 6 that drops by 16 per second, so it rises for 0.375s, peaking at a
			// speed of about 1.1, and then falls ever faster.
			transform.position += (targetDirection * (currentSpeed / 2) * Time.deltaTime) + (Vector3.up * fallingOffset * Time.deltaTime);
			fallingOffset += fallingChange * Time.deltaTime;
			fallingChange -= Time.deltaTime * 16;
			FaceDirection();
		}
	}

	/// <summary>
	/// Do what it takes to end the game with an animation -- you're dead
	/// </summary>
	private void StartDying(bool slide = true) {
		MainGameController.Controller.StartDying();
		anim.SetTrigger("death");
		isDead = true;
		deadKnockback = 0;
		ClearAllArrows();
		ScatterTroops(true);
		SoundTool.PlaySound(deathSound, false);
	}
	
	private void HandleDying() {
		if (isDead && deadKnockback > 0) {
			transform.position = transform.position + (targetDirection * Time.deltaTime);
			deadKnockback -= Time.deltaTime;
		}
	}

	/// <summary>
	/// The functions when the hero gets damaged
	/// </summary>
	protected void TakeBounceDamage()
	{
		if (bounceProtect)
		{
			BounceProtectFunc();
		}
		else
		{
			redTime = redMaxTime;
			Health--;
		}
	}
	private void TakeShotDamage()
	{
		if (shotProtect)
		{
			ShotProtectFunc();
		}
		else
		{
			redTime = redMaxTime;
			Health--;
		}
	}

	protected virtual	void BounceProtectFunc() { 
	}

	protected virtual void ShotProtectFunc() {
	}

	/// <summary>
	/// Show an arrow at the given location 
	/// </summary>
	public static void SpawnArrow(Vector3 location) {
		if (CurrentHero != null) {
			if (MainGameController.GameState == MainGameState.InMotion || MainGameController.GameState == MainGameState.LevelIntro) {
				// Arrows are parented to the hero, but Update still resets their rotation and
				// position every frame so they aim at pointTowards.
				HeroArrow obj = ((GameObject)GameObject.Instantiate(MainGameController.Controller.SpawnArrow, CurrentHero.transform.position, Quaternion.identity)).GetComponent<HeroArrow>();
				obj.pointTowards = location;
				obj.transform.parent = CurrentHero.transform;
				CurrentHero.HeroArrows.Add(obj);
			}
		}
	}
	/// <summary>
	/// Delete an arrow at a specific location
	/// </summary>
	public static void DespawnArrow(Vector3 location) {
		if (CurrentHero != null) {
			foreach (HeroArrow currArrow in CurrentHero.HeroArrows) {
				if (currArrow != null && currArrow.pointTowards == location) {
					// The loop breaks right after removing the arrow, because the enumerator
					// cannot continue once the list has changed.
					CurrentHero.HeroArrows.Remove(currArrow);
					GameObject.Destroy(currArrow.gameObject);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Clear all of the arrows in a level -- likely because you got defeated
	/// </summary>
	public static void ClearAllArrows() {
		// CurrentHero must be set when this is called. Destroyed arrows compare equal to null and
		// are skipped, and the list is emptied afterwards.
		for (int ii = CurrentHero.HeroArrows.Count; ii > 0; ii--) {
			if (CurrentHero.HeroArrows[ii - 1] != null) {
				GameObject.Destroy(CurrentHero.HeroArrows[ii - 1].gameObject);
			}
		}
		CurrentHero.HeroArrows.Clear();
	}

	/// <summary>
	/// Handle the queued attack and ability commands
	/// </summary>
	private void ConsiderAttack() {
		if (MainGameController.GameState == MainGameState.InMotion) {
			if (doAttackCommand) {
				// someLeft is only cleared once the tail is empty. Until then the command repeats,
				// sending at most one egg per frame.
				someLeft = true;
				SendOutToAttack();
				doAttackCommand = someLeft;
				// The passive becomes armed again only after the whole tail has been sent.
				if (!someLeft)
					initialSendOut = true;
				else
					initialSendOut = false;
			}
			if (doAbilityCommand) {
				if (AbilityCD == AbilityMax) {
					// Abilities that require an attack wait until fighting eggs exist. The command
					// is dropped either way, so a press made too early is not kept.
					if ((AbilityRequiresAttack && MainGameController.Controller.fightingEggs.Count > 0) || !AbilityRequiresAttack) {
						AbilityCD = 0;
						UseAbility();
						StatContainer.AddAbilitiesUsed();
					}
				}
				doAbilityCommand = false;
			}
		}
	}

	//do the real work for sending out your troopss
	private void SendOutToAttack() {
		int maxSend = 1;
		bool sent = false;
		for (int ii = Eggs.Count - 1; ii >= 0; ii--) {
			bool send = false;
			if (maxSend > 0) {
				send = Eggs[ii].SendOut();
				if (send) {
					Eggs.RemoveAt(ii);
					maxSend--;
					sent = true;
				}
				if (maxSend <= 0) {
					someLeft = true;
					break;
				}
			}
		}
		// The passive fires only on the first egg of a volley.
		if (sent && initialSendOut)
			OnAttackPassive();
		if (Eggs.Count == 0) {
			someLeft = false;
		}
	}

	protected virtual void UseAbility() {
	}

	protected virtual void OnAttackPassive() {
		
	}

	//the cooldown for abilities
	[HideInInspector] public float AbilityCD = 19;
	[HideInInspector] public float AbilityMax = 19;
	
	//the list of troops currently following in the hero's tail
	[HideInInspector] public List<TroopScript> Eggs = new List<TroopScript>();

	//once active, dash lasts for fractions of a second with a very powerful speed increase
	private float dashTime = 0;
	private float dashMaxPower = 2.75f;
	private float dashMaxTime = 0.275f;

	//progress of the landing squish during the intro
	private float currentSquishTime;

	//set if the next send-out starts a new attack and triggers the passive
	private bool initialSendOut = true;
	
	//flash the hero sprite with a red color to indicate damage is being taken
	private float redTime = 0;
	private float redMaxTime = 0.7f;
	private float redSwitchTime = 0.35f;

	public void ForceJoin(TroopScript toAdd) {
		CollectEgg(toAdd, false);
	}
}
