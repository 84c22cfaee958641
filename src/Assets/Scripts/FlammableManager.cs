/*
 * Runs the endless level. It picks each next environment and instantiates block prefabs loaded per
 * scale, type and hero flag. It fills each block's slots with flammable prefabs and advances an X
 * cursor and a ground height, or in space mode places blocks around the camera's space bound.
 * Burning, flammable and non-flammable objects register in three lists, and the explosion and
 * scale-trigger methods move objects between those lists by changing their state. Fuel changes
 * feed a one-time game-over path, and the game state is recomputed every frame from how many
 * blocks exist and how many transition blocks remain.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FlammableManager : SingletonBehavior<FlammableManager>
{
	public const string BLOCK_ROOT = "Blocks/";
	public const string FLAMMABLE_ROOT = "Flammables/";
	public const string NORMAL_DIR = "Normal/";
	public const string HERO_DIR = "Hero/";
	public const int MAX_FUEL = 10000;
	public const int MAX_SPACE_HEIGHT = 50;

	public Transform BlockHolder;
	public Transform FlammableHolder;
	public Transform BackgroundHolder;

	/// <summary>
	/// Blocks placed per GenerateLevel call outside space mode; space mode always places one.
	/// </summary>
	public int GenerateLevelNum = 2;
	/// <summary>
	/// Number of generated blocks that keep the current type before GenerateNextEnvironment may
	/// roll a change.
	/// </summary>
	public int MinConsecutiveType = 2;
	/// <summary>
	/// Chance of switching type. ChangeHeroPercent below only takes a share of the remaining
	/// chance, so 50 and 20 give a 10% hero chance.
	/// </summary>
	[Range(0f, 100f)]
	public float ChangeTypePercent = 50f;
	[Range(0f, 100f)]
	public float ChangeHeroPercent = 20f;

	public int MinConsecutiveScale = 10;
	[Range(0f,100f)]
	public float NextScalePercent = 20f;

	// resources in game
	private Dictionary<EnvironmentModel, List<GameObject>> m_blockPrefabs;
	private Dictionary<EnvironmentModel, List<GameObject>> m_flammablePrefabs;
	private List<FlammableObjectControl> m_onFireObjects = new List<FlammableObjectControl> ();
	private List<FlammableObjectControl> m_flammableObjects = new List<FlammableObjectControl> ();
	private List<FlammableObjectControl> m_nonflammableObjects = new List<FlammableObjectControl> ();
	private List<BlockControl> m_inGameBlocks;
	private List<SpriteRenderer> m_inGameFlammables;

	// control generation
	private EnvironmentModel m_currentEnvironment;
	private int m_consecutiveNum;
	private int m_currentScaleBlockCnt;
	public bool IsChangeScale = false;
	/// <summary>
	/// X where the next block's left side goes; each generated block advances it by its width.
	/// </summary>
	private float m_generateStartPosX;
	private int m_generatedLevelNum;
	/// <summary>
	/// Running ground height. Each block lowers it by its LeftGround before placement and raises it
	/// by its RightGround after, so neighbouring blocks meet at the same height.
	/// </summary>
	private float m_horizonLevel;

	// fuel
	private int m_currentFuel;
	public int CurrentFuel { get { return m_currentFuel; } }
	public float UpdateShowFuelInterval = 0.05f;
	public int UpdateShowFuelStep = 100;
	/// <summary>
	/// Fuel value shown in the UI; it is updated only by the UpdateShowFuel coroutine, not directly
	/// by ChangeFuel.
	/// </summary>
	private int m_showFuel;

	// dying
	private bool m_isDying = false;
	public bool IsDying { get { return m_isDying; } }

	// gameover
	private bool m_isGameOver = false;
	public bool IsGameOver { get { return m_isGameOver; } }

	// explosion
	public float ExplosionForce = 1200f;
	public float ExplosionRadius = 4f;

	// state and transition
	public int StartBlockNum = 3;
	/// <summary>
	/// Blocks generated in TRANSITION state after the world scale grows.
	/// </summary>
	public int TransitionBlockNum = 2;
	private GameStates m_currentGameState;
	public GameStates CurrentGameState { get { return m_currentGameState; } }
	private int m_transitionBlockLeft;

	// space
	private int m_height;
	public int CurrentHeight { get { return m_height; } }

	// debug
	public bool IsDebugMode = false;
	public bool IsInvincible = false;

	protected override void Awake()
	{
		base.Awake ();
		LoadAssets ();
		m_inGameBlocks = new List<BlockControl> ();
		m_inGameFlammables = new List<SpriteRenderer> ();
		// Seeds the in-game flammable list from sprites already placed under FlammableHolder.
		UpdateInGameFlammables ();
		m_currentScaleBlockCnt = 0;
		m_generateStartPosX = 0f;
		m_generatedLevelNum = 0;
		m_horizonLevel = 0f;
		m_consecutiveNum = 0;
		m_currentGameState = GameStates.STARTING;
		m_transitionBlockLeft = 0;
		m_height = 0;
		// Starting environment; GenerateNextEnvironment keeps it until MinConsecutiveType blocks
		// have passed.
		m_currentEnvironment = new EnvironmentModel (WorldScales.SCALE1, BlockType.InsideHouse);
	}

	/// <summary>
	/// Prefers the dictionaries an existing AssetsLoader already built. Otherwise it loads from
	/// Resources, one entry per scale and type pair that IsScaleMatchType allows, for both normal
	/// and hero, under Scale/Normal-or-Hero/Type folders.
	/// </summary>
	private void LoadAssets()
	{
		if (SingletonBehavior<AssetsLoader>.Instance != null) {
			m_blockPrefabs = SingletonBehavior<AssetsLoader>.Instance.GetBlockPrefabs();
			m_flammablePrefabs = SingletonBehavior<AssetsLoader>.Instance.GetFlammablePrefabs();

			return;
		}

		m_blockPrefabs = new Dictionary<EnvironmentModel, List<GameObject>> ();
		m_flammablePrefabs = new Dictionary<EnvironmentModel, List<GameObject>> ();
		List<WorldScales> worldScales = Utility.GetEnumValues<WorldScales> ();
		List<BlockType> blockTypes = Utility.GetEnumValues<BlockType> ();
		foreach (WorldScales scale in worldScales) {
			foreach (BlockType type in blockTypes) {
				if (EnvironmentModel.IsScaleMatchType(scale, type)) {
					for(int i = 0; i < 2; i++) {
						bool isHero = (i > 0);
						EnvironmentModel curEnvironment = new EnvironmentModel(scale, type, isHero);
						// prefab
						string scaleDir = curEnvironment.Scale.ToString() + "/";
						string typeDir = curEnvironment.Type.ToString() + "/";
						string heroDir = (isHero) ? HERO_DIR : NORMAL_DIR;
						// An empty folder still yields an empty list, so GenerateLevel finds the
						// key and only its Count check catches the gap.
						m_blockPrefabs[curEnvironment] = new List<GameObject>(Resources.LoadAll<GameObject>(BLOCK_ROOT + scaleDir + heroDir + typeDir));
						if(m_blockPrefabs[curEnvironment] == null ||
							m_blockPrefabs[curEnvironment].Count == 0) {
							Debug.LogError("Couldn't find any blocks in Resources/Blocks/" + scaleDir + heroDir + typeDir);
						}
						m_flammablePrefabs[curEnvironment] = new List<GameObject>(Resources.LoadAll<GameObject>(FLAMMABLE_ROOT + scaleDir + heroDir + typeDir));
						// Hero environments may lack flammables; GenerateLevel only warns about
						// them.
						if(!isHero) {
							if(m_flammablePrefabs[curEnvironment] == null ||
								m_flammablePrefabs[curEnvironment].Count == 0) {
								Debug.LogError("Couldn't find any blocks in Resources/Flammables/" + scaleDir + heroDir + typeDir);
							}
						}
					}
				}
			}
		}
	}

	private void Start()
	{
		StartCoroutine (UpdateShowFuel ());
	}


	private void Update()
	{
		UpdateGameState ();
	}

	public void ToggleInvincible()
	{
		IsInvincible = !IsInvincible;
	}

	/// <summary>
	/// Runs for the component's lifetime, passing m_showFuel with m_currentFuel and
	/// UpdateShowFuelStep to Utility.GetCloser, then pushing m_showFuel to the UI every
	/// UpdateShowFuelInterval seconds.
	/// </summary>
	private IEnumerator UpdateShowFuel()
	{
		while (true) {
			Utility.GetCloser(ref m_showFuel, m_currentFuel, UpdateShowFuelStep);
			SingletonBehavior<UIManager>.Instance.DisplayFuel = m_showFuel;

			yield return new WaitForSeconds(UpdateShowFuelInterval);
		}
	}

	/// <summary>
	/// GenerateLevel also calls this inside its loop, so block conditions see the state as updated
	/// by that call rather than only once per frame.
	/// </summary>
	private void UpdateGameState()
	{
		if (m_generatedLevelNum < StartBlockNum) {
			m_currentGameState = GameStates.STARTING;
		}
		else {
			if(m_transitionBlockLeft > 0) {
				m_currentGameState = GameStates.TRANSITION;
			}
			else {
				m_currentGameState = GameStates.REGULAR;
			}
		}
	}

	/// <summary>
	/// Drops entries whose objects were destroyed, then returns the live list itself, so callers
	/// see and can change the manager's own list.
	/// </summary>
	public List<FlammableObjectControl> GetOnFireObjects()
	{
		m_onFireObjects.RemoveAll (fo => fo == null);
		return m_onFireObjects;
	}

	/// <summary>
	/// Registration is idempotent: adding an object already present or removing one that is absent
	/// does nothing. The flammable and non-flammable lists follow the same pattern.
	/// </summary>
	public void UpdateOnFireObject(FlammableObjectControl fo, bool isAdding)
	{
		if (isAdding && !m_onFireObjects.Contains (fo)) {
			m_onFireObjects.Add (fo);
		} else if (!isAdding && m_onFireObjects.Contains (fo)) {
			m_onFireObjects.Remove (fo);
		}
	}

	/// <summary>
	/// Sets each burning object to BURNOUT and then empties the list; GameOver uses this.
	/// </summary>
	public void UnfireAll()
	{
		foreach(FlammableObjectControl flam in m_onFireObjects) {
			flam.CurrentState = FlammableStates.BURNOUT;
		}
		m_onFireObjects.Clear ();
	}

	public void UnflamAll()
	{
		foreach(FlammableObjectControl flam in m_flammableObjects) {
			flam.CurrentState = FlammableStates.BURNOUT;
		}
		m_flammableObjects.Clear ();
	}

	public List<FlammableObjectControl> GetFlammableObject()
	{
		m_flammableObjects.RemoveAll (fo => fo == null);
		return m_flammableObjects;
	}

	public void UpdateFlammableObject(FlammableObjectControl fo, bool isAdding)
	{
		if (isAdding && !m_flammableObjects.Contains (fo)) {
			m_flammableObjects.Add(fo);
		} else if (!isAdding && m_flammableObjects.Contains (fo)) {
			m_flammableObjects.Remove(fo);
		}
	}

	/// <summary>
	/// Every live non-flammable object is pushed, but only those no larger in scale than the centre
	/// and not yet burnt out become BURNOUT. In the flammable list, objects in any other state are
	/// skipped entirely. FLAMMABLE ones no larger than the centre burn out, and all FLAMMABLE ones
	/// are pushed. The list is then pruned to objects still FLAMMABLE.
	/// </summary>
	public void UnflamObjects(FlammableObjectControl centerObject)
	{
		// combust all **smaller** flammable objects
		m_nonflammableObjects.RemoveAll (fo => fo == null);
		m_flammableObjects.RemoveAll (fo => fo == null);
		foreach(FlammableObjectControl fo in m_nonflammableObjects) {
			// check scale
			if(fo.FlammableInfo.Scale <= centerObject.FlammableInfo.Scale &&
			   !fo.CurrentState.Equals(FlammableStates.BURNOUT)) {
				fo.CurrentState = FlammableStates.BURNOUT;
			}
			// apply explosion force
			ApplyExplosionForce(centerObject, fo);
		}

		foreach(FlammableObjectControl fo in m_flammableObjects) {
			if(!fo.CurrentState.Equals(FlammableStates.FLAMMABLE)) {
				continue;
			}

			if(fo.FlammableInfo.Scale <= centerObject.FlammableInfo.Scale) {
				fo.CurrentState = FlammableStates.BURNOUT;
			}
			// apply explosion force
			ApplyExplosionForce(centerObject, fo);
		}

		m_flammableObjects.RemoveAll (fo => !fo.CurrentState.Equals(FlammableStates.FLAMMABLE));
	}

	/// <summary>
	/// Force falls off linearly to zero at ExplosionRadius times the integer value of the centre's
	/// next scale. Example: radius 4 and a next scale casting to 2 give 8. A receiver 3 units away
	/// gets (8 - 3) * 1200 = 6000 pointing away from the centre, while one 10 units away gets none.
	/// A receiver exactly at the centre gets a zero direction and no force.
	/// </summary>
	private void ApplyExplosionForce(FlammableObjectControl center, FlammableObjectControl receiver)
	{
		receiver.CheckAutoBehaviors (AutoBehavior.StopType.Explosion);
		Vector3 direction = receiver.transform.position - center.transform.position;
		float distance = ExplosionRadius * ((int)ScaleManager.GetNextScale (center.FlammableInfo.Scale));
		float magnitude = Mathf.Min (direction.magnitude, distance);
		direction = direction.normalized;
		Vector3 force = direction * (distance - magnitude) * ExplosionForce;
		receiver.rigidbody2D.AddForce (new Vector2 (force.x, force.y));
	}

	/// <summary>
	/// Objects in the flammable list of this scale marked IsTriggerNextScale become NOTFLAMMABLE,
	/// then the list keeps only FLAMMABLE ones; FlamTriggerObjects does the reverse from the
	/// non-flammable list.
	/// </summary>
	public void UnflamTriggerObjects(WorldScales scale)
	{
		foreach(FlammableObjectControl fo in m_flammableObjects) {
			if(fo.FlammableInfo.Scale == scale && fo.IsTriggerNextScale) {
				fo.CurrentState = FlammableStates.NOTFLAMMABLE;
			}
		}

		m_flammableObjects.RemoveAll (fo => !fo.CurrentState.Equals(FlammableStates.FLAMMABLE));
	}

	public List<FlammableObjectControl> GetNonFlammableObject()
	{
		m_nonflammableObjects.RemoveAll (fo => fo == null);
		return m_nonflammableObjects;
	}

	public void UpdateNonFlammableObject(FlammableObjectControl fo, bool isAdding)
	{
		if (isAdding && !m_nonflammableObjects.Contains (fo)) {
			m_nonflammableObjects.Add(fo);
		} else if (!isAdding && m_nonflammableObjects.Contains (fo)) {
			m_nonflammableObjects.Remove(fo);
		}
	}

	/// <summary>
	/// Returns null when no assets are loaded or the environment has no entry.
	/// </summary>
	public List<GameObject> GetFlammablePrefabs(EnvironmentModel environment)
	{
		if (m_flammablePrefabs != null && m_flammablePrefabs.ContainsKey (environment)) {
			return m_flammablePrefabs[environment];
		}

		return null;
	}

	/// <summary>
	/// Promotes trigger objects of this scale that are not burnt out to FLAMMABLE. It then removes
	/// from this list those now FLAMMABLE or ONFIRE, skipping the prune when nothing changed.
	/// </summary>
	public void FlamTriggerObjects(WorldScales scale)
	{
		bool isChanged = false;

		foreach(FlammableObjectControl fo in m_nonflammableObjects) {
			if(fo.FlammableInfo.Scale == scale && fo.IsTriggerNextScale &&
			   fo.CurrentState != FlammableStates.BURNOUT) {
				fo.CurrentState = FlammableStates.FLAMMABLE;
				isChanged = true;
			}
		}

		if (isChanged) {
			m_nonflammableObjects.RemoveAll (fo => fo.CurrentState.Equals(FlammableStates.FLAMMABLE) 
				|| fo.CurrentState.Equals(FlammableStates.ONFIRE));
		}
	}

	/// <summary>
	/// Going negative ends the game unless IsInvincible, and the value is then clamped to 0.
	/// Example: 50 with delta -80 gives -30, game over, stored 0. Reaching exactly 0 does not end
	/// the game, and once the game is over every change is ignored.
	/// </summary>
	public void ChangeFuel(int delta)
	{
		if (m_isGameOver) {
			// do not update fuel anymore
			return;
		}

		m_currentFuel += delta;

		if (m_currentFuel < 0) {
			// game over
			if(!IsInvincible)
				GameOver ();
		}

		m_currentFuel = Mathf.Max (0, m_currentFuel);
	}

	/// <summary>
	/// Guarded so it runs once: burning objects go out, the score is saved, the death count rises
	/// and the scene changes after one second.
	/// </summary>
	private void GameOver()
	{
		if (!m_isGameOver) {
			m_isGameOver = true;
			UnfireAll();
			SaveScore ();
			TextManager.CurrentDeathTimes ++;
			StartCoroutine(GameOvering());
		}
	}

	private void SaveScore()
	{
		SingletonBehavior<ScoreManager>.Instance.SaveScore ();
	}

	private IEnumerator GameOvering()
	{
		yield return new WaitForSeconds (1f);
		SingletonBehavior<SceneManager>.Instance.ChangeScene (true, false);
	}

	/// <summary>
	/// Places levelNumber blocks left to right from m_generateStartPosX and returns that start
	/// minus half the first block's width. Example: cursor 0, a scale casting to 1 and a block with
	/// negative BlockWidth give a width of 7.111111. It returns -3.56 and moves the cursor to
	/// 7.111111. Before the camera has a width, nothing is generated and start + 0.1 is returned.
	/// </summary>
	public float GenerateLevel(bool isSpace = false, int direc = 0)
	{
		// generate m_generateLevelNum
		// before that, we have to check the next environment:
		int levelNumber = GenerateLevelNum;

		if (isSpace) {
			levelNumber = 1;		// space has 1 level only
		}

		float addStartPos = m_generateStartPosX;
		if (SingletonBehavior<CameraManager>.Instance.CameraWidth <= 0f) {
			// camera size has not been initiated
			// then generate one block off the view
			return addStartPos + 0.1f;
		}


		// When ScaleManager reports a larger scale, a random environment for it is chosen and
		// TransitionBlockNum is armed. With 2 and past the starting blocks, the counter drops
		// before each block but the state refreshes only after. Two blocks are therefore filtered
		// as TRANSITION before REGULAR returns.
		for (int i = 0; i < levelNumber; i++) {
			// update scale if necessary
			if(m_currentEnvironment != null &&
			   m_currentEnvironment.Scale < SingletonBehavior<ScaleManager>.Instance.CurrentScale) {
				m_currentEnvironment = EnvironmentModel.GenerateRandomEnvironment(SingletonBehavior<ScaleManager>.Instance.CurrentScale);

				m_transitionBlockLeft = TransitionBlockNum;
				UpdateGameState();
				m_consecutiveNum = 0;

				if(SingletonBehavior<AudioManager>.Instance != null) {
					SingletonBehavior<AudioManager>.Instance.ChangeZone(m_currentEnvironment);
				}
			}

			// Runs even right after a scale change, so the new environment may immediately count
			// toward, change its type or become hero.
			m_currentEnvironment = GenerateNextEnvironment(m_currentEnvironment);
			if(m_transitionBlockLeft > 0) {
				m_transitionBlockLeft --;
			}
			List<GameObject> blockPrefabs = m_blockPrefabs[m_currentEnvironment];
			if(blockPrefabs.Count == 0) {
				Debug.LogError("Couldn't find any block with scale " + m_currentEnvironment.Scale
				               + ", type " + m_currentEnvironment.Type + ", isHero " + m_currentEnvironment.IsHero);
				break;
			}

			// refer to conditions
			List<GameObject> restricted = new List<GameObject>();
			foreach(GameObject blockPrefab in blockPrefabs) {
				BlockControl prefabControl = blockPrefab.GetComponent<BlockControl>();
				if(prefabControl != null &&
				   BlockConditionModel.IsConditionSatisfied(CurrentGameState, SingletonBehavior<TemperatureManager>.Instance.CurrentTemp, prefabControl.BlockCondition)) {
					restricted.Add(blockPrefab);
				}
			}

			if(restricted.Count > 0) {
				blockPrefabs = restricted;
			} else {
				Debug.LogError("Couldn't find any block with GameState: " +
				               CurrentGameState + ", Temp: " + SingletonBehavior<TemperatureManager>.Instance.CurrentTemp + 
				               ", Scale: " + m_currentEnvironment.Scale + ", Type: " + m_currentEnvironment.Type);
			}

			int blockIndex = UnityEngine.Random.Range(0, blockPrefabs.Count);
			GameObject block = blockPrefabs[blockIndex];
			BlockControl blockControl = block.GetComponent<BlockControl>();

			float blockStartX = m_generateStartPosX;
			// add left bound of new environment to tell whether an environment is complete
			if(!isSpace) {
				SingletonBehavior<CameraManager>.Instance.AddLeftBound(blockStartX, new EnvironmentModel(m_currentEnvironment), 
				                                                       (blockControl == null) ? Vector2.zero : new Vector2 (
				                                                       	m_horizonLevel + blockControl.HorizonOffset,
																		m_horizonLevel + blockControl.HorizonOffset - blockControl.LeftGround + blockControl.RightGround));
			}

			// generate block first
			float blockWidth = 7.111111f * (int)m_currentEnvironment.Scale;
			if(blockControl != null) {
				if(blockControl.BlockWidth >= 0f) {
					// adjust block
					blockWidth = blockControl.BlockWidth * 0.99f + blockControl.LeftMost;
					m_generateStartPosX -= blockControl.LeftMost;
				}

				m_horizonLevel -= blockControl.LeftGround;
			}
			Vector3 position = new Vector3(m_generateStartPosX, m_horizonLevel, 0f);
			// Space mode ignores the cursor; SpaceGeneratorBound is read with x as its centre, and
			// each side case grows it by the new block.
			if(isSpace) {
				Rect spaceBound = SingletonBehavior<CameraManager>.Instance.SpaceGeneratorBound;
				position = new Vector3(spaceBound.x, spaceBound.y, 0f);
				if(direc < 0) {
					// left
					position.x -= spaceBound.width / 2f;
					if(blockControl != null && blockControl.BlockWidth >= 0f) {
						position.x -= blockControl.BlockWidth + blockControl.LeftMost;
						SingletonBehavior<CameraManager>.Instance.SpaceGeneratorBound = new Rect(position.x + blockControl.LeftMost + 
						                                                                                    (spaceBound.width + blockControl.BlockWidth) / 2f,
						                                                                         spaceBound.y,
						                                                                         spaceBound.width + blockControl.BlockWidth,
						                                                                         spaceBound.height);
					}
				} else if(direc > 0) {
					// right
					position.x += spaceBound.width / 2f;
					if(blockControl != null && blockControl.BlockWidth >= 0f) {
						position.x -= blockControl.LeftMost;
						SingletonBehavior<CameraManager>.Instance.SpaceGeneratorBound = new Rect(position.x + blockControl.LeftMost + blockControl.BlockWidth - 
						                                                                                    (spaceBound.width + blockControl.BlockWidth) / 2f,
						                                                                         spaceBound.y,
						                                                                         spaceBound.width + blockControl.BlockWidth,
						                                                                         spaceBound.height);
					}
				} else {
					// direc = 0 -> forward, generate from bottom
					m_height ++;
					SingletonBehavior<TextManager>.Instance.CheckSpaceText(m_height);
					if(m_height >= MAX_SPACE_HEIGHT) {
						// you WIN!!!!!!
						SingletonBehavior<SpaceManager>.Instance.SpaceFinished();
					}
					Vector3 cameraPosition = Vector3.zero;
					if(SingletonBehavior<CameraManager>.Instance.GetCameraPosition(out cameraPosition)) {
						position.x = cameraPosition.x;
					}
					// up background
					position.y += spaceBound.height;
					if(blockControl != null && blockControl.BlockWidth >= 0f && blockControl.BlockHeight >= 0f) {
						position.x -= blockControl.BlockWidth / 2f + blockControl.LeftMost;
						SingletonBehavior<CameraManager>.Instance.SpaceGeneratorBound = new Rect(position.x + blockControl.LeftMost + blockControl.BlockWidth / 2f,
						                                                                         position.y,
						                                                                         blockControl.BlockWidth,
						                                                                         blockControl.BlockHeight);
					}
				}
				// adjust y
				if(blockControl != null && blockControl.BlockHeight >= 0f) {
					position.y -= blockControl.BottomMost;
				}
			}

			GameObject newBlock = Instantiate(block, position, Quaternion.identity) as GameObject;
			m_generatedLevelNum ++;
			// The name records the level index, scale and type as integers, Hero or Normal with
			// the state, and the prefab name.
			newBlock.name = ("Level" + m_generatedLevelNum) + "-s" + (int)m_currentEnvironment.Scale +
				"t" + (int)m_currentEnvironment.Type +
					(m_currentEnvironment.IsHero ? "Hero" : ("Normal-" + CurrentGameState)) +
					" [" + block.name + "]";

			newBlock.transform.parent = BlockHolder;

			EnvironmentModel newEnviron = new EnvironmentModel (m_currentEnvironment);
			BlockControl bc = newBlock.GetComponent<BlockControl>();
			if (bc != null) m_inGameBlocks.Add(bc);

			// generate flammable objects
			if (!IsDebugMode && bc != null) {
				List<GameObject> list = m_flammablePrefabs[newEnviron];
				if (list == null || list.Count == 0) {
					// empty flammable object
					if(!newEnviron.IsHero)
						Debug.LogError ("Couldn't find any flammable object with scale " + newEnviron.Scale + ", type "
						                + newEnviron.Type + ", normal block.");
					else {
						Debug.LogWarning ("Couldn't find any flammable object with scale " + newEnviron.Scale + ", type "
						                + newEnviron.Type + ", hero block.");
					}
				} else {
					foreach(FlammableSlotModel slot in bc.Slots) {
						bc.GenerateFlammables(slot, newBlock.transform.position, newBlock.transform, list,
								(CurrentGameState != GameStates.STARTING) || isSpace, 0, false);
					}
				}
			}

			// update generation
			m_generateStartPosX += blockWidth;
			if(blockControl != null) {
				m_horizonLevel += blockControl.RightGround;
			}

			// broadcast signal of new block generated
			if(SignalManager.NewBlockGenerated != null) {
				SignalManager.NewBlockGenerated(m_currentEnvironment, blockStartX, m_generateStartPosX);
			}
			// adjust camera offset at frst time
			if(i == 0) {
				addStartPos -= blockWidth * .5f;
			}

			UpdateGameState();
		}

		return addStartPos;
	}

	/// <summary>
	/// Clears the hero flag on each call, so a hero block lasts one step, and keeps the type until
	/// MinConsecutiveType blocks pass. After that, one roll decides. Example with 50 and 20: above
	/// 0.5 the type changes and the counter restarts at 1, below 0.1 the block is hero, otherwise
	/// nothing changes. The passed object itself is modified and returned, and the scale is never
	/// changed here.
	/// </summary>
	private EnvironmentModel GenerateNextEnvironment(EnvironmentModel curEnviron)
	{
		if(curEnviron == null) {
			// initialize
			return new EnvironmentModel (WorldScales.SCALE1, BlockType.InsideHouse, false);
		}

		// set up unique, if necessary
		curEnviron.IsHero = false;

		if (m_consecutiveNum < MinConsecutiveType) {
			++m_consecutiveNum;
			return curEnviron;
		}
		
		float random = UnityEngine.Random.Range (0f, 1f);
		float remainingPercentage = 1f - ChangeTypePercent / 100f;
		if (random > remainingPercentage) {
			// change type
			curEnviron.Type = EnvironmentModel.ChangeType(curEnviron.Type);
			m_consecutiveNum = 1;
			return curEnviron;
		} else if (random < remainingPercentage * ChangeHeroPercent / 100f) {
			curEnviron.IsHero = true;
			return curEnviron;
		}

		// never change scale
		return curEnviron;
	}

	/// <summary>
	/// Walks both lists backwards so removals do not skip entries. Each block decides its own
	/// removal through DestroySprites. A flammable sprite is dropped when its left edge passes the
	/// bound or it has fallen below y -1000, or in space when its top is below the bound. Before
	/// destruction it is unregistered from the list matching its state, and its control is
	/// disabled.
	/// </summary>
	public void DestroyOldLevels(float bound, bool isSpace = false)
	{
		for (int i = m_inGameBlocks.Count - 1; i >= 0; i--) {
			bool shouldRemove = m_inGameBlocks[i].DestroySprites (bound, isSpace);
			if (shouldRemove) {
				BlockControl bc = m_inGameBlocks[i];
				m_inGameBlocks.Remove(bc);
				SingletonBehavior<ResourceManager>.Instance.DestroyObjectAsync(bc.gameObject);
			}
		}

		for (int i = m_inGameFlammables.Count - 1; i >= 0; i--) {
			SpriteRenderer sr = m_inGameFlammables[i];
			bool isObsolete = false;

			if(!isSpace) {
				isObsolete = sr.bounds.center.x - sr.bounds.extents.x < bound || sr.bounds.center.y < -1000f;
			} else {
				isObsolete = sr.bounds.center.y + sr.bounds.extents.y < bound;
			}
			if(isObsolete) {
				// for on fire or flammable object, update list first
				FlammableObjectControl foc = sr.gameObject.GetComponent<FlammableObjectControl>();
				if(foc != null) {
					switch(foc.CurrentState) {
					case FlammableStates.ONFIRE:
						SingletonBehavior<FlammableManager>.Instance.UpdateOnFireObject(foc, false);
						break;
					case FlammableStates.FLAMMABLE:
						SingletonBehavior<FlammableManager>.Instance.UpdateFlammableObject(foc, false);
						break;
					default:
						SingletonBehavior<FlammableManager>.Instance.UpdateNonFlammableObject(foc, false);
						break;
					}
					foc.enabled = false;
				}

				m_inGameFlammables.Remove(sr);
				SingletonBehavior<ResourceManager>.Instance.DestroyObjectAsync(sr.gameObject);
			}
		}
	}

	private void UpdateInGameFlammables()
	{
		// Includes inactive children.
		m_inGameFlammables = new List<SpriteRenderer> (FlammableHolder.GetComponentsInChildren<SpriteRenderer> (true));
	}
}
