/*
 * Runs the game's in-scene UI from one component: NPC dialogue, pick-up notifications, the
 * inventory grid, the pause menu, the stats overview, the critical-hit flash and a developer
 * console built at runtime. Start caches scene objects found by name or tag and lays out the
 * inventory boxes. After that, Update runs every frame: it fades overlays, advances dialogue on
 * key presses, and opens or closes menus. Each menu toggle flips a static flag, sets the player's
 * prohibit flags, records the camera rotation and sets Time.timeScale, so UI animation uses
 * unscaled time. Static flags and static methods let other scripts read menu state and trigger
 * flashes or logs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainControl : MonoBehaviour
{
	public GameObject item;
	public GameObject DialogueObject, NotificationObject, InventoryObject, PauseObject, playerHud;

	public Image InventoryBoxes;
	public GameObject wallFilmObject;
	private Image notificationImg, critFlashImg;
	private Text notificationText1, notificationText2;
	/// <summary>
	/// Lines of the current conversation, replaced wholesale by InitiateDialogue; starts empty.
	/// </summary>
	private string[] dialogue = new string[0];
	/// <summary>
	/// currentlength is the index of the line on screen, and maxlength is how many lines the
	/// conversation uses. Update ends the conversation when currentlength reaches maxlength - 1 and
	/// a key is pressed.
	/// </summary>
	private int currentlength, maxlength;
	/// <summary>
	/// Counted in frames, not seconds: Update subtracts 1 per frame, and a key press only advances
	/// dialogue once it is below zero.
	/// </summary>
	private float textCooldown;
	/// <summary>
	/// NotificationAlpha runs from 0 to 2 and is written directly as the alpha of the notification
	/// image and texts. InventoryAlpha is set to 2 or 0 each frame and used the same way for the
	/// inventory children.
	/// </summary>
	private float NotificationAlpha, InventoryAlpha;

	/// <summary>
	/// inConversation blocks the inventory, pause, console and stats toggles. showNotification
	/// makes the notification alpha rise instead of fall.
	/// </summary>
	[HideInInspector]
	public bool inConversation, showNotification;
	/// <summary>
	/// Speaker name shown in the dialogue box, chosen per conversation in InitiateDialogue.
	/// </summary>
	private string boxname;

	private Player player;
	private GameObject hud, hudReversed, knobCursor; // Hud is player overworld. Hud Reversed is inventory/pause menu

	/// <summary>
	/// Filled by SpawnInventoryBoxes in row-major order, 6 per row, so index = row * 6 + column.
	/// </summary>
	public List<GameObject> InventoryBoxList = new List<GameObject>();
	public List<GameObject> WallFilmList = new List<GameObject>();

	private GameObject controllerSelector;

	/// <summary>
	/// Read and changed by the controller navigation; a step of ±1 moves one box sideways and ±6
	/// moves one row.
	/// </summary>
	public int controllerBoxSelected; // The int will also match the list's index, will use this to move the player.
	/// <summary>
	/// Edge latches: a stick or d-pad push moves the selector once, and the axis has to come back
	/// to exactly 0 before it can move again.
	/// </summary>
	private bool canMoveControllerBoxSelectorHor, canMoveControllerBoxSelectorVer;

	[Header("Pause Menu")]
	public Sprite keyboardSprite;
	public Sprite controllerSprite;
	public AudioClip selectionSound;
	[HideInInspector]
	public GameObject controllerSelectorPauseMenu;
	[HideInInspector]
	public int buttonIDSelectedLocal, buttonIDSelectedGlobal, minLocal, maxLocal;
	private List<GameObject> listOfMenus = new List<GameObject>();
	private List<GameObject> listOfButtons = new List<GameObject>();
	private pauseMenus currentMenu;
	private bool canDetectHorizontal;
	[HideInInspector]
	public bool toggleStats;
	/// <summary>
	/// Resting local positions of the two HUD halves, recorded in Start so HandleStatBox can slide
	/// them back when the stats overview closes.
	/// </summary>
	private Vector3 statsLocalStart, statsLocalStart2;
	[HideInInspector]
	public float critAlphaDecrementTime;

	[HideInInspector]
	public static bool inventoryOpen, pauseOpen, consoleOpen;

	/// <summary>
	/// Loaded from PlayerPrefs in Start and clamped to 0..1 at the end of every Update.
	/// </summary>
	public static float musicVol, sfxVol;

	private ItemDatabase idb;
	private PossibleRooms pr;
	private MenuCreation UIManager;

	// Dev Commands \\
	private MapData mapData;
	private GenerateMap gm;
	private InputField devInput;
	private GameObject devConsoleBackground;
	private Text compileText;
	/// <summary>
	/// Switches set by console commands; index 0 holds the SpiderUnlimited setting. Start clears
	/// them because static values persist across scene loads.
	/// </summary>
	public static bool[] devConsoleBooleans = new bool[5];
	/// <summary>
	/// Set to true by most console commands so the run can be marked as having used the console.
	/// </summary>
	public static bool consoleUsage = false;
	/// <summary>
	/// When false, Update keeps the player HUD hidden whatever else is open.
	/// </summary>
	public static bool devConsoleShowHud = true;
	private string lastDevCommand = string.Empty; // This is used for the "Previous Command" arrow key.
													//======================\\

	void Start()
	{
		// Hidden first so togglePauseMenu's flip of its active state starts from closed.
		PauseObject.SetActive(false);

		UIManager = GameObject.Find("UIManager").GetComponent<MenuCreation>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
		gm = FindObjectOfType<GenerateMap>();
		mapData = FindObjectOfType<MapData>();
		// Setup order matters: the scene lookups must succeed before anything reads hud,
		// hudReversed, the notification parts or controllerSelector, and SpawnInventoryBoxes runs
		// last.
		textCooldown = 1;
		inConversation = false;
		currentlength = 0;
		DialogueObject.SetActive(false);
		NotificationAlpha = 0;
		InventoryAlpha = 0;
		inventoryOpen = false;
		consoleOpen = false;
		hud = GameObject.Find("Canvas").transform.Find("Hud").gameObject;
		hudReversed = GameObject.Find("Canvas").transform.Find("Hud Mirrored").gameObject;
		knobCursor = GameObject.Find("Canvas").transform.Find("Cursor").gameObject;
		controllerSelector = InventoryObject.transform.Find("ControllerSelector").gameObject;
		controllerSelector.SetActive(false);

		// PlayerPrefs defaults apply when no value was saved: volumes 1 and sensitivity 2.5.
		musicVol = PlayerPrefs.GetFloat("musicVolume", 1f);
		sfxVol = PlayerPrefs.GetFloat("sfxVolume", 1f);
		player.mouseSensitivity = PlayerPrefs.GetFloat("playerSensitivity", 2.5f);

		// Captured before any stats toggle moves the HUD, so these are the closed positions.
		statsLocalStart = hud.transform.localPosition;
		statsLocalStart2 = hudReversed.transform.localPosition;
		notificationImg = NotificationObject.transform.Find("Image").GetComponent<Image>();
		notificationText1 = NotificationObject.transform.Find("Notification").GetComponent<Text>();
		notificationText2 = NotificationObject.transform.Find("Tooltip").GetComponent<Text>();
		critFlashImg = GameObject.Find("Canvas").transform.Find("CritFlash").GetComponent<Image>();
		idb = GetComponent<ItemDatabase>();

		consoleUsage = false;
		devConsoleShowHud = true;
		// The console state is reset on every scene load, so an earlier scene's console usage is
		// not carried over.
		for (int i = 0; i < devConsoleBooleans.Length; i++) { devConsoleBooleans[i] = false; }

		SpawnInventoryBoxes(); // Needs ItemDatabase
	}

	/// <summary>
	/// Fills dialogue and boxname for the conversation id, locks the player in place, shows the
	/// dialogue box and leaves the paging to Update. Most NPC cases choose a shorter set of lines
	/// once PlayerSpecialAbilities.labyrinthWasDisturbed is true. An unknown id takes the default
	/// branch, which leaves the previous lines in place with a count of 0.
	/// </summary>
	public void InitiateDialogue(int convo)
	{
		// Closing through ToggleInventory, not by clearing the flag, also restores time scale and
		// the HUD before the conversation takes over.
		if (inventoryOpen)
			ToggleInventory();
		player.prohibitCam = true;
		player.prohibitMovement = true;
		inConversation = true;
		int numberOfDialogue = 0;
		switch (convo)
		{
			case 0: // Residence 1
				boxname = "Jimmy";
				if (!PlayerSpecialAbilities.labyrinthWasDisturbed)
				{
					numberOfDialogue = 4;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "Welcome to this town, hope you're doing alright.";
					dialogue[1] = "The labyrinth above us seems to make us have nightmares.";
					dialogue[2] = "No one is quite sure on how it even got there.";
					dialogue[3] = "It's a very dangerous place though, it'd be better if you didn't have to sleep...";
				}
				else
				{
					numberOfDialogue = 2;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "Wait a second...";
					dialogue[1] = "What happened to the labyrinth?!";
				}

				break;
			case 1: // Residence 2
				boxname = "Alvin";
				if (!PlayerSpecialAbilities.labyrinthWasDisturbed)
				{
					numberOfDialogue = 4;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "This hellspawn in the sky has caused everyone's sleep to be disturbed...";
					dialogue[1] = "There's been reports of people seeing ghosts, slimes, and other strange creatures in their dreams.";
					dialogue[2] = "It's weird though, it seems like everyone has always reported there being a weapon right next to them in the dream.";
					dialogue[3] = "Nonetheless, I beg of you, be careful when you dream in this town.";
				}
				else
				{
					numberOfDialogue = 2;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "Did you figure out a way to get rid of the Labyrinth?";
					dialogue[1] = "If only that actually changed something. Heh.";
				}
				break;
			case 2: // Residence 3
				boxname = "Henry";
				if (!PlayerSpecialAbilities.labyrinthWasDisturbed)
				{
					numberOfDialogue = 4;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "Errgh... I.. I can stay awake. I kn-- I know I can.";
					dialogue[1] = "Eh? What are you here for? Can't you see I'm trying to stay awake?";
					dialogue[2] = "I have these repeating dreams... I wake up in a labyrinth... never the same, never safe, never ending";
					dialogue[3] = "Errgggh.... got to... stay awake... I don't want to live through the horror again!";
				}
				else
				{
					numberOfDialogue = 2;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "Ey..? The labyrinth is gone? It's abo- about time.";
					dialogue[1] = "I need sleep.";
				}
				break;
			case 3: // Residence 4
				boxname = "Ryan";
				if (!PlayerSpecialAbilities.labyrinthWasDisturbed)
				{
					numberOfDialogue = 6;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "Yes... yes, I think I understand.";
					dialogue[1] = "So the structure is held together by something called the \"Core of the Labyrinth\"...";
					dialogue[2] = "And it seems like each Labyrinth can have a few different types of cores: Angelic, Demonic, and Accursed cores.";
					dialogue[3] = "When this is removed from it's pedestal, the client, or dreamer, for the lack of a better term, gets thrown into the mouth of a beast of their imagination.";
					dialogue[4] = "Luckily this can only last so long... we all have to wake up at some point, regardless of the danger we're in.";
					dialogue[5] = "This is awful, what the hell is this thing in the sky. And what would happen if someone were to defeat this beast?";
				}
				else
				{
					numberOfDialogue = 2;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "I see you managed to break into the Labyrinth...";
					dialogue[1] = "Well done. Wonder how you did it this time.";
				}

				break;
			case 4: // Tutorial NPC
				numberOfDialogue = 5;
				dialogue = new string[numberOfDialogue];
				boxname = "William";
				dialogue[0] = "You're the new guy, yeah?";
				dialogue[1] = "You chose a bad time to move in. You see the structure up there?";
				dialogue[2] = "We call that the Labyrinth.";
				dialogue[3] = "It's filled with monsters and loot, and stuff like that.";
				dialogue[4] = "Dream carefully.";
				break;
			case 5: // Jacob
				boxname = "Jacob";
				if (!PlayerSpecialAbilities.labyrinthWasDisturbed)
				{
					numberOfDialogue = 2;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "Do me a favor and f**k off, mate.";
					dialogue[1] = "You weren't supposed to find this npc at all. Congratulations on finding the secret npc. He's a good friend of the dev, and supported the game from the start. Definitely contact me if you found this npc, I'm very curious.";
				}
				else
				{
					numberOfDialogue = 3;
					dialogue = new string[numberOfDialogue];
					dialogue[0] = "Just because every other NPC changes what they say after you destroy the labyrinth, doesn't mean I'll do the same.";
					dialogue[1] = "Do me a favor and f**k off, mate.";
					dialogue[2] = "You weren't supposed to find this npc at all. Congratulations on finding the secret npc. He's a good friend of the dev, and supported the game from the start. Definitely contact me if you found this npc, I'm very curious.";
				}
				break;

			case 6: // Main Help!
				// The journal case plays its sound straight away. The other cases only fill text.
				AudioManagerScript.PlaySound(GameObject.Find("AudioManager").GetComponent<AudioManagerScript>().journalFlip, 1f, 1f);
				numberOfDialogue = 3;
				dialogue = new string[numberOfDialogue];
				boxname = "Dream Journal";
				dialogue[0] = "This journal helps me keep record of my dreams.";
				// A stored high score above 0 means a run was recorded, so the third line is built
				// from the saved run statistics.
				if (PlayerPrefs.GetInt("PlayerHighScore", 0) > 0)
				{
					dialogue[1] = "I remember one dream very vividly though...";
					int itemsFound = PlayerPrefs.GetInt("PlayerHighScoreItems", 0);
					int weaponsFound = PlayerPrefs.GetInt("PlayerHighScoreWeapons", 0);
					int enemiesDefeated = PlayerPrefs.GetInt("PlayerHighScoreEnemies", 0);
					int elitesDefeated = PlayerPrefs.GetInt("PlayerHighScoreEnemiesElite", 0);
					int timeSeconds = PlayerPrefs.GetInt("PlayerHighScoreTime", 0);

					string wepsAppend = string.Empty;
					string itemsAppend = string.Empty;
					// Plural endings: 1 gives "item" and "weapon", while 0 or 2 gives "items" and
					// "weapons".
					wepsAppend = weaponsFound != 1 ? "s" : "";
					itemsAppend = itemsFound != 1 ? "s" : "";
					// ToString("N0") groups digits by the current culture, so 1234 prints as 1,234
					// in an English culture.
					dialogue[2] = "I remember finding " + itemsFound.ToString("N0") + " item" + itemsAppend + ", and " + weaponsFound.ToString("N0") + " weapon" + wepsAppend +
						". I fearlessly defeated " + enemiesDefeated.ToString("N0") + " enemies, " + elitesDefeated.ToString("N0") + " of which were elite enemies.";
					
					// timeSeconds is an int, so the division is already whole: 125 seconds prints
					// as 2 minutes, and 125 % 60 gives 5 seconds.
					dialogue[2] += " The dream lasted " + (Mathf.FloorToInt(timeSeconds / 60)) + " minutes, and " + (Mathf.FloorToInt(timeSeconds % 60)) + " seconds.";

					if (PlayerPrefs.GetInt("PlayerHighScoreDefeatedTerror", 0) == 1)
					{
						dialogue[2] += " I had even defeated the beast called Terror.";
					}

					dialogue[2] += "\nHighest Score: " + PlayerPrefs.GetInt("PlayerHighScore", 0).ToString("N0");
				}
				else
				{
					// The array still has three slots, but with a count of 2 only the first two
					// lines are shown.
					numberOfDialogue = 2;
					dialogue[1] = "I haven't slept yet, but I'll be sure to keep record of my best dream.";
				}
				break;

			default:
				break;
		}
		DialogueObject.SetActive(true);
		currentlength = 0;
		// About 11 frames must pass before the first key press can advance the text, so the key
		// that opened the conversation does not skip its first line.
		textCooldown = 10;
		maxlength = numberOfDialogue;
	}

	/// <summary>
	/// Only stores the two strings and raises showNotification. Update then fades the panel in and
	/// back out.
	/// </summary>
	public void InitiateNotification(string notificationText, string tooltip, bool pickedupItem = true)
	{
		NotificationObject.transform.Find("Notification").GetComponent<Text>().text = notificationText;
		NotificationObject.transform.Find("Tooltip").GetComponent<Text>().text = tooltip;

		showNotification = true;
	}

	/// <summary>
	/// Runs every frame in this order: crit flash and stats box, console input, HUD visibility,
	/// dialogue paging, menu toggles, notification fade, inventory, cursor lock, then alpha writes.
	/// Later sections read flags set earlier in the same frame.
	/// </summary>
	void Update()
	{
		HandleCritFlash(); // Critical Hit Image Flash
		HandleStatBox(); //Separated Function for 'View Stat Board' handling.

		if (consoleOpen)
		{
			DevConsoleUpdate();
		}

		// The player HUD is shown only outside the Town scene while the player is alive. Even then
		// it is hidden when the console's DisplayHud is off, or the inventory or stats view is
		// open.
		if (SceneManager.GetActiveScene() != SceneManager.GetSceneByName("Town"))
		{
			if (player.state != States.dead)
			{
				if (MainControl.devConsoleShowHud) { playerHud.SetActive(!inventoryOpen && !toggleStats); } else { playerHud.SetActive(false); }
			}
			else
			{
				playerHud.SetActive(false);
			}
		}
		else
		{
			playerHud.SetActive(false);
		}

		// Dialogue Box Section
		bool anyKey = Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Joystick1Button0);
		// Looked up by child name every frame; the dialogue box must keep children named
		// Conversation and Name.
		Text convoText = DialogueObject.transform.Find("Conversation").gameObject.GetComponent<Text>();
		Text name = DialogueObject.transform.Find("Name").gameObject.GetComponent<Text>();
		if (inConversation)
		{
			// Closes inventory so npcs can provide their dialogue.
			inventoryOpen = false;

			// Decremented per frame, so the delay between lines depends on frame rate.
			textCooldown--;

			name.text = boxname;
			convoText.text = dialogue[currentlength];
			if (textCooldown < 0 && anyKey)
			{
				// After each advance about 16 frames must pass, so one held key press cannot skip
				// several lines.
				textCooldown = 15f;
				if (currentlength >= maxlength - 1)
				{
					EndDialogue();
				}
				else
				{
					currentlength++;
				}
			}
		}
		// Dialogue Box Section END

		//Close and Open Inventory Section
		if (!inConversation && GenerateMap.haltAllGeneration && player.state != States.dead) // Just to see if the player is in overworld
		{
			// Opening and closing share one control entry, so the same key closes the inventory.
			// The pause menu, stats view or console must be closed first.
			if (MenuCreation.controlDictionary["Equipment"])
			{
				if (!pauseOpen && !toggleStats && !consoleOpen)
				{
					ToggleInventory();
				}
			}
			if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton7))
			{
				if (!inventoryOpen && !toggleStats && !consoleOpen)
				{
					togglePauseMenu();
				}
			}
			// Controller button 1 only closes the pause menu; it never opens it.
			if (Input.GetKeyDown(KeyCode.JoystickButton1) && pauseOpen)
			{
				togglePauseMenu();
			}
			// The backquote key opens and closes the console, and only when no other menu is up.
			// Movement is cleared so the player does not keep walking while typing.
			if (Input.GetKeyDown(KeyCode.BackQuote) && !pauseOpen && !toggleStats && !inventoryOpen)
			{
				toggleDevConsole();
				player.isMoving = false;
			}
		}
		//Close and Open Inventory Section END

		// 'Item Gotten' Notification floating text opacity handling!
		float showNotificationCutOffTime = 2f; // In seconds, pretty self-explanatory I hope.
		if (showNotification)
		{
			// Unscaled time keeps the fade running while menus set timeScale to 0.
			NotificationAlpha += Time.unscaledDeltaTime;
			// The alpha climbs for 2 seconds, then falls once showNotification clears. Values
			// above 1 already show at full opacity, so the panel looks solid for about 3 of its 4
			// seconds.
			if (NotificationAlpha > showNotificationCutOffTime) { showNotification = false; }
		}
		else
		{
			NotificationAlpha -= Time.unscaledDeltaTime;
		}
		//'Item Gotten' Notification floating text opacity handling! END

		// Inventory Section
		if (inventoryOpen)
		{
			// Jumps straight to the top or bottom value; the inventory has no fade.
			InventoryAlpha = 2f;
			AllInventoryWork();
		}
		else
		{
			InventoryAlpha = 0f;
			// Failed Attempt to move tooltip box flying off to space!
			InventoryObject.transform.Find("TooltipParent").localPosition = new Vector3(99999, 99999, 99999);
		}
		// Inventory Section END

		// Cursor Visible/Lock (Just for keyboard, mouse support!)
		if (ControlScheme.scheme == Controls.keyboard) // Keyboard + Mouse
		{
			// Only keyboard and mouse play changes the cursor. It is freed for menus and locked
			// while playing. When dead, the cursor is left as it was.
			if (inventoryOpen || pauseOpen)
			{
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
			else if (player.state != States.dead)
			{
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}
		}

		// Alpha Clamps:
		if (notificationImg != null)
		{
			// Colours are written before the clamp, so a value past the range shows for only one
			// frame before it is pulled back to 0..2.
			notificationImg.color = new Color(notificationImg.color.r, notificationImg.color.g, notificationImg.color.b, NotificationAlpha);
			notificationText1.color = new Color(notificationText1.color.r, notificationText1.color.g, notificationText1.color.b, NotificationAlpha);
			notificationText2.color = new Color(notificationText2.color.r, notificationText2.color.g, notificationText2.color.b, NotificationAlpha);
			NotificationAlpha = Mathf.Clamp(NotificationAlpha, 0, showNotificationCutOffTime);
		}

		InventoryAlpha = Mathf.Clamp(InventoryAlpha, 0, showNotificationCutOffTime);

		// Handling opacity for game boxes!
		int childCount = InventoryObject.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject child = InventoryObject.transform.GetChild(i).gameObject;
			// Image Temp -- Check if the object even is an image in the first place! Don't want null reference.
			if (child.GetComponent<Image>() != null && child.name != "ControllerSelector")
			{
				Image childImage = child.GetComponent<Image>();
				Color chosenCol = Color.black;
				// Any Image child other than ControllerSelector has to carry an InventoryBox
				// component, which SpawnInventoryBoxes adds to every box it creates.
				if (child.GetComponent<InventoryBox>().boxItemID != -1)
				{
					chosenCol = Color.white;
				}
				else
				{
					chosenCol = Color.black;
				}
				childImage.color = new Color(chosenCol.r, chosenCol.g, chosenCol.b, InventoryAlpha);
			}
			else if (child.GetComponent<Text>() != null)
			{
				Text childText = child.GetComponent<Text>();
				Color chosenCol = childText.color;
				childText.color = new Color(chosenCol.r, chosenCol.g, chosenCol.b, InventoryAlpha);
			}
		}
		// Handling opacity for game boxes! END

		if ((Time.frameCount % 2) == 0 && PlayerPrefs.GetInt("Cursor", 1) == 1) { knobCursor.GetComponent<Image>().enabled = hud.activeSelf; } // Making it not be in 'hud' parent group. It messes up the pause menu if it is.

		musicVol = Mathf.Clamp(musicVol, 0, 1);
		sfxVol = Mathf.Clamp(sfxVol, 0, 1);
	}

	/// <summary>
	/// Fades the flash set by Flash by critAlphaDecrementTime each frame until its alpha is no
	/// longer positive. With alpha 0.5 and a step of 0.05, that takes 10 frames.
	/// </summary>
	void HandleCritFlash()
	{
		if (critFlashImg != null)
		{
			if (critFlashImg.color.a > 0)
			{
				Color crit = critFlashImg.color;
				crit.a -= critAlphaDecrementTime;
				critFlashImg.color = crit;
			}
		}
	}

	/// <summary>
	/// Keeps the mirrored HUD shown exactly when the main HUD is, refreshes the weapon panel, and
	/// toggles the stats overview. The overview is blocked while any menu, dialogue or the console
	/// is open, or when the player is dead.
	/// </summary>
	void HandleStatBox()
	{
		// 'View Stat Box' section
		hudReversed.SetActive(hud.activeSelf);
		HandleWeaponBoxDetail();
		bool viewStatsKey = MenuCreation.controlDictionary["Stats Overview"];
		if (viewStatsKey && !pauseOpen && !inventoryOpen && player.state != States.dead && !inConversation && !consoleOpen)
		{
			toggleStats = !toggleStats;
			player.prohibitMovement = toggleStats;
			player.prohibitCam = toggleStats;
			player.prohibitAttack = toggleStats;
			player.lockCameraRotation = player.cam.transform.eulerAngles; // Also prevent the camera movement itself, too!
			// Opening the stats view freezes the game, so the slide below uses unscaled time.
			// Closing it sets time back to 1.
			if (toggleStats == true) { Time.timeScale = 0f; } else { Time.timeScale = 1f; }
		}
		Vector3 hudCurrent;
		Vector3 hudCurrent2;
		// Open targets are fixed local offsets: the main HUD goes to x = 157 and the mirrored HUD
		// to x = -207.
		if (!toggleStats) { hudCurrent = statsLocalStart; hudCurrent2 = statsLocalStart2; } else { hudCurrent = new Vector3(157, 0, 0); hudCurrent2 = new Vector3(-207, 0, 0); }
		// Each frame moves about 14 * deltaTime of the remaining distance, which is about 0.23 at
		// 60 fps, so the panels ease in and settle.
		hud.transform.localPosition = Vector3.Slerp(hud.transform.localPosition, hudCurrent, Time.unscaledDeltaTime * 14);
		hudReversed.transform.localPosition = Vector3.Slerp(hudReversed.transform.localPosition, hudCurrent2, Time.unscaledDeltaTime * 14);
		// 'View Stat Box' section END
	}

	/// <summary>
	/// Fills the stats box from the equipped weapon. weaponIdEquipped is a child index under
	/// PlayerCam/WeaponCam/Weapon Placement, and -1 means unarmed.
	/// </summary>
	void HandleWeaponBoxDetail()
	{
		int compare = WeaponDatabase.weaponIdEquipped;
		GameObject equippedWeapon;
		string weaponName = string.Empty;
		string weaponDetails = string.Empty;
		// Stays null when unarmed, so the weapon image sprite is cleared.
		Sprite weaponSprite = null;
		if (compare != -1)
		{
			// FOUND VALID WEAPON
			equippedWeapon = player.transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").GetChild(compare).gameObject;
			WeaponControl wpnCont = equippedWeapon.GetComponent<WeaponControl>();
			weaponName = wpnCont.weaponName;
			weaponDetails = "Base damage: " + wpnCont.damage + "\nKnockback: " + wpnCont.knockback + "\nReach: " + wpnCont.reach + " units";
			weaponSprite = wpnCont.weaponSprite;
		}
		else
		{
			// NO VALID WEAPON / UNARMED
			weaponName = "None";
			weaponDetails = "Base damage: 0\nMax combo: 0\nReach: 0 units";
		}
		hudReversed.transform.Find("StatBox").Find("Weapon Name").GetComponent<Text>().text = weaponName;
		hudReversed.transform.Find("StatBox").Find("Weapon Details").GetComponent<Text>().text = weaponDetails;
		hudReversed.transform.Find("StatBox").Find("Weapon Details").Find("Weapon Image").GetComponent<Image>().sprite = weaponSprite;
	}

	/// <summary>
	/// Gives control back at once but keeps inConversation true for one more second. This blocks
	/// menu toggles and the stats view, so the key that closed the dialogue cannot open something
	/// else.
	/// </summary>
	public void EndDialogue()
	{
		Invoke("DisableInConversation", 1f); // time before inventories can even be opened.
		player.prohibitCam = false;
		player.prohibitMovement = false;
		currentlength = 0;
		DialogueObject.SetActive(false);
	}

	/// <summary>
	/// Called by name through Invoke in EndDialogue, so renaming it breaks the delayed reset.
	/// </summary>
	private void DisableInConversation()
	{
		inConversation = false;
	}

	/// <summary>
	/// Clones the InventoryBoxes image into a 6-by-4 grid under InventoryObject, sized from the
	/// Canvas rect. Each clone gets an empty InventoryBox (id -1) and is added to InventoryBoxList.
	/// </summary>
	void SpawnInventoryBoxes()
	{
		// Establish Variables
		GameObject trans = InventoryBoxes.gameObject;
		GameObject c = GameObject.Find("Canvas");
		float w = c.GetComponent<RectTransform>().rect.width;
		float h = c.GetComponent<RectTransform>().rect.height;
		int i = 6; // The number of boxes to make horizontally
		int j = 4; // The number of boxes to make vertically
		// For a 1920 by 1080 canvas, div = 320 and heightDiv = 270, and the offset is about (91.4,
		// -67.5).
		float div = w / i;
		float heightDiv = h / j;
		GameObject.Find("Title Inventory").transform.localPosition = new Vector3(w / 2, 0, 0);
		Vector3 offset = new Vector3(div / 3.5f, -heightDiv / 4, 0);
		// Here x counts rows and y counts columns. With the 1920 by 1080 example, row 1 column 2
		// sits at (640, -270) plus the offset and is list index 8.
		for (int x = 0; x < j; x++) // Base 0. Element '0',0' is the first box, i.e. The top left.
		{
			for (int y = 0; y < i; y++)
			{
				Vector3 transVec = new Vector3(div * y, -(heightDiv * x), 0);
				var newTrans = Instantiate(trans, InventoryObject.transform.position, Quaternion.identity, InventoryObject.transform);
				RectTransform newTransRect = newTrans.GetComponent<RectTransform>();
				newTransRect.localPosition += transVec + offset;
				int siblingIndex = newTrans.transform.parent.childCount;
				newTrans.name = "Inventory Box " + x.ToString() + ":" + y.ToString();
				newTrans.AddComponent<InventoryBox>(); // Just for Inventory updating.
				newTrans.GetComponent<InventoryBox>().boxItemID = -1;

				InventoryBoxList.Add(newTrans);
			}
		}
	}


	/// <summary>
	/// Flips the inventory, blocks player movement, camera and attacks, and sets the time scale to
	/// match. It is also called from InitiateDialogue to close the inventory.
	/// </summary>
	public void ToggleInventory()
	{
		inventoryOpen = !inventoryOpen;

		player.prohibitMovement = inventoryOpen;
		player.prohibitCam = inventoryOpen;
		player.prohibitAttack = inventoryOpen;

		RectTransform rectTemp = controllerSelector.GetComponent<RectTransform>();
		// Moves the selector half its width right and half its height down from the box's local
		// position, as MoveControllerSelector does.
		Vector3 offset = new Vector3(rectTemp.rect.width / 2, -rectTemp.rect.height / 2, 0);
		if (inventoryOpen)
		{
			player.lockCameraRotation = player.cam.transform.eulerAngles; // Also prevent the camera movement itself, too!
			hud.SetActive(false);
			Time.timeScale = 0.0f;
			if (ControlScheme.scheme == Controls.controller)
			{
				// The selector goes back to the last selected box. Setting its sibling index one
				// below the last child draws it above most other inventory children.
				controllerSelector.GetComponent<RectTransform>().localPosition = InventoryBoxList[controllerBoxSelected].GetComponent<RectTransform>().localPosition + offset;
				controllerSelector.transform.SetSiblingIndex(controllerSelector.transform.parent.childCount - 2);
				InventoryBoxList[controllerBoxSelected].GetComponent<InventoryBox>().DisplayHelpBox();
			}
		}
		else
		{
			Time.timeScale = 1f;
			hud.SetActive(true);
			// Only the close path hides the selector. AllInventoryWork turns it on each frame
			// while a controller is in use.
			controllerSelector.SetActive(false);
		}
	}

	/// <summary>
	/// Called every frame while the inventory is open. It turns the controller stick and d-pad into
	/// single steps through the grid; keyboard and mouse use skip it entirely.
	/// </summary>
	private void AllInventoryWork()
	{
		if (ControlScheme.scheme == Controls.controller) // Controller
		{
			controllerSelector.SetActive(true);
			// Stick and d-pad are added together, so either one past 0.5 counts as a push.
			float moveHor = Input.GetAxis("Horizontal") + Input.GetAxis("DpadHorizontal");
			float moveVer = Input.GetAxis("Vertical") + Input.GetAxis("DpadVertical");
			int next = 0;
			if (Mathf.Abs(moveHor) > 0.5f)
			{
				next = (int)Mathf.Sign(moveHor); // Left = -1 , Right = 1
				if (canMoveControllerBoxSelectorHor)
				{
					MoveControllerSelector(next);
					canMoveControllerBoxSelectorHor = false;
				}
			}
			if (moveHor == 0) { canMoveControllerBoxSelectorHor = true; }
			if (Mathf.Abs(moveVer) > 0.5f)
			{
				// Pushing up gives a positive axis, so moveVer 0.8 gives next = -6, one row up.
				// Pushing down gives +6.
				next = 6 * -(int)Mathf.Sign(moveVer);
				if (canMoveControllerBoxSelectorVer)
				{
					MoveControllerSelector(next);
					canMoveControllerBoxSelectorVer = false;
				}
			}
			if (moveVer == 0) { canMoveControllerBoxSelectorVer = true; }
		}
	}

	/// <summary>
	/// Moves the selection by nextPosition only when the target index is inside the list; otherwise
	/// nothing happens. Index 5 plus 1 gives 6, so moving right at the end of a row lands at the
	/// start of the next row.
	/// </summary>
	void MoveControllerSelector(int nextPosition) // Conrtoller support for the Inventory.
	{
		RectTransform rectTemp = controllerSelector.GetComponent<RectTransform>();
		Vector3 offset = new Vector3(rectTemp.rect.width / 2, -rectTemp.rect.height / 2, 0);
		int targetLocation = controllerBoxSelected + nextPosition;
		if ((targetLocation) >= 0 && targetLocation < (InventoryBoxList.Count))
		{
			controllerBoxSelected += nextPosition;
			InventoryBoxList[controllerBoxSelected].GetComponent<InventoryBox>().DisplayHelpBox();
			controllerBoxSelected = Mathf.Clamp(controllerBoxSelected, 0, InventoryBoxList.Count);
			controllerSelector.GetComponent<RectTransform>().localPosition = InventoryBoxList[controllerBoxSelected].GetComponent<RectTransform>().localPosition + offset;
			controllerSelector.transform.SetSiblingIndex(controllerSelector.transform.parent.childCount - 2);
		}
	}

	public void togglePauseMenu()
	{
		// The pause panel's active state and pauseOpen are flipped separately, so they stay in
		// step only while nothing else changes the panel.
		PauseObject.SetActive(!PauseObject.activeInHierarchy);
		pauseOpen = !pauseOpen;
		player.lockCameraRotation = player.cam.transform.eulerAngles; // Also prevent the camera movement itself, too!
		player.prohibitCam = pauseOpen;
		player.prohibitMovement = pauseOpen;
		player.prohibitAttack = pauseOpen;
		if (pauseOpen)
		{
			Time.timeScale = 0.0f;
			// Opening hands the menu to MenuCreation. Closing exits every menu and clears hover
			// state after time is restored.
			UIManager.ShowMenu((int)menuButton.menuOccupy.pauseMenu);
		}
		else
		{
			UIManager.ExitAll();
			Time.timeScale = 1f;
			UIManager.HoverExit();
		}
	}

	/// <summary>
	/// Runs pause menu buttons by id; unknown ids do nothing. Each case clears the equipped weapon
	/// index so the next scene starts unarmed.
	/// </summary>
	public void ExecuteButtonByID(int id)
	{
		switch (id)
		{
			case 91: // Return To Menu
				SceneManager.LoadScene(1);
				WeaponDatabase.weaponIdEquipped = -1;
				break;

			case 92: // Restart Game
				SceneManager.LoadScene(2);
				WeaponDatabase.weaponIdEquipped = -1;
				break;

			case 93:
				WeaponDatabase.weaponIdEquipped = -1;
				// Besides the index, the weapon objects under the player are reset through
				// AssignNewWeapon(-1) before the scene changes.
				GameObject weaponPlacementParent = GameObject.Find("Player").transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").gameObject;
				weaponPlacementParent.GetComponent<WeaponDatabase>().AssignNewWeapon(-1);
				SceneManager.LoadScene(3);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Static, so any script can start a flash. It finds the object named MainControl, sets the
	/// flash image to alternateColor at alpha maxAlpha, and stores the per-frame step that
	/// HandleCritFlash subtracts.
	/// </summary>
	public static void Flash(float maxAlpha, float t, Color alternateColor, float decrementTime) // T Is time in seconds.
	{
		Image critFlash = GameObject.Find("MainControl").GetComponent<MainControl>().critFlashImg;
		Color critCol = critFlash.color;
		critCol = alternateColor;
		critCol.a = maxAlpha;
		GameObject.Find("MainControl").GetComponent<MainControl>().critAlphaDecrementTime = decrementTime;
		critFlash.color = critCol;
	}

	public static void LogToOutput(string logtxt)
	{

		// DateTime.Now is read four times, so the fields can come from slightly different moments.
		int hours = System.DateTime.Now.TimeOfDay.Hours;
		int mins = System.DateTime.Now.TimeOfDay.Minutes;
		int secs = System.DateTime.Now.TimeOfDay.Seconds;
		int ms = System.DateTime.Now.TimeOfDay.Milliseconds;
		// Milliseconds are padded to three digits, and the other fields are not padded. For
		// example, 9:05:03.007 prints as 9:5:3.007.
		Debug.Log("Special Log: @ [" + hours + ":" + mins + ":" + secs + "." + ms.ToString("000") + "] has logged the following: " + logtxt);
	}

	// Dev Console

	public void toggleDevConsole()
	{
		// Opening builds the console UI at runtime as siblings of the HUD: a translucent
		// background holding the result text, and an input field holding its text and a help
		// label. Closing destroys both roots and their children.
		consoleOpen = !consoleOpen;
		player.lockCameraRotation = player.cam.transform.eulerAngles; // Also prevent the camera movement itself, too!
		player.prohibitCam = consoleOpen;
		player.prohibitMovement = consoleOpen;
		player.prohibitAttack = consoleOpen;
		if (consoleOpen)
		{
			GameObject devConsoleBack = new GameObject();
			devConsoleBack.AddComponent<Image>();
			devConsoleBack.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
			devConsoleBack.GetComponent<RectTransform>().sizeDelta = new Vector2(700f, 450f);
			devConsoleBack.transform.SetParent(hud.transform.parent);
			devConsoleBack.transform.localScale = Vector3.one;
			devConsoleBack.transform.localPosition = Vector3.zero;
			devConsoleBack.transform.localRotation = Quaternion.identity; // Not 100% sure on these.
			this.devConsoleBackground = devConsoleBack;

			GameObject inputFieldGame = new GameObject();
			inputFieldGame.AddComponent<RectTransform>();
			inputFieldGame.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 100);
			inputFieldGame.transform.SetParent(hud.transform.parent); // Lazy Transform parent
			inputFieldGame.AddComponent<InputField>();
			inputFieldGame.AddComponent<CanvasRenderer>();
			devInput = inputFieldGame.GetComponent<InputField>();

			GameObject textInputFieldGame = new GameObject();
			textInputFieldGame.AddComponent<Text>();
			// The input's text and help label are children of the input field, so destroying
			// devInput's object removes them too.
			textInputFieldGame.transform.parent = devInput.transform;
			textInputFieldGame.GetComponent<Text>().font = hudReversed.transform.Find("StatBox").Find("Weapon Details").GetComponent<Text>().font;
			textInputFieldGame.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
			textInputFieldGame.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 100);
			devInput.textComponent = textInputFieldGame.GetComponent<Text>();

			// Focus goes to the field at once so the player can type without clicking.
			devInput.ActivateInputField();
			devInput.Select();

			devInput.transform.localPosition = Vector3.zero;
			devInput.transform.localScale = Vector3.one;
			devInput.transform.localRotation = Quaternion.identity; // Not 100% sure on these.
			devInput.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 75);

			GameObject controlsDevGame = new GameObject();
			controlsDevGame.AddComponent<Text>();
			controlsDevGame.transform.parent = devInput.transform;
			controlsDevGame.GetComponent<Text>().text = "\n\n\n\nOnce you push Enter/Return to attempt a command in the dev console, your dream score will be rendered obsolete and non-valid. It will not be saved." +
				"\nTo back out of this, press the ` key.\n\nRefer to the changelogs, or the Discord server for the commands.";
			controlsDevGame.GetComponent<Text>().font = hudReversed.transform.Find("StatBox").Find("Weapon Details").GetComponent<Text>().font;
			controlsDevGame.GetComponent<Text>().alignment = TextAnchor.LowerCenter;
			controlsDevGame.transform.localScale = Vector3.one;
			controlsDevGame.transform.localPosition = Vector3.zero;
			controlsDevGame.transform.localRotation = Quaternion.identity; // Not 100% sure on these.
			controlsDevGame.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 255f);

			GameObject compiledTextGame = new GameObject();
			// compileText shows each command's result. It belongs to the background, so it is
			// destroyed with devConsoleBackground.
			compileText = compiledTextGame.AddComponent<Text>();
			compileText.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0);
			compileText.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0);
			compileText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
			compileText.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 50f);
			compileText.transform.parent = devConsoleBack.transform;
			compileText.text = "-----------";
			compileText.font = hudReversed.transform.Find("StatBox").Find("Weapon Details").GetComponent<Text>().font;
			compileText.alignment = TextAnchor.MiddleCenter;
			compileText.transform.localScale = Vector3.one;
			compileText.transform.localPosition = Vector3.zero;
			compileText.GetComponent<RectTransform>().anchoredPosition = Vector2.zero; // Not 100% sure on these.
			compileText.transform.localRotation = Quaternion.identity; // Not 100% sure on these.
		}
		else
		{
			Destroy(devInput.gameObject);
			Destroy(devConsoleBackground);
		}
	}

	/// <summary>
	/// Called by Update only while the console is open. Up arrow recalls the last submitted line.
	/// Enter runs the command named by the first word and writes its result to compileText.
	/// </summary>
	private void DevConsoleUpdate()
	{
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			devInput.text = lastDevCommand;
		}

		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			string commandText = devInput.text;
			// The input is split on single spaces. Double spaces produce empty arguments; a command
			// given fewer arguments than it needs says so.
			string[] devCommands = commandText.Split(' ');
			switch (devCommands[0])
			{
				case "GiveItemID":
				case "GiveItem":
					// "GiveItem 3 2" gives two of item 3. Both id and name forms need three words,
					// the last being the count.
					if (devCommands.Length <= 2) { compileText.text = "Missing item and count"; break; }
					ItemDatabase tempItemDatabase = GameObject.Find("MainControl").GetComponent<ItemDatabase>();
					if (int.TryParse(devCommands[1], out int x))
					{
						// ID ENTERED
						if (int.Parse(devCommands[1]) < tempItemDatabase.items.Count)
						{
							for (int i = 0; i < int.Parse(devCommands[2]); i++)
							{
								tempItemDatabase.AddItemToPlayer(int.Parse(devCommands[1]));
							}
							compileText.text = "Gave the player " + int.Parse(devCommands[2]) + " '" + tempItemDatabase.items[int.Parse(devCommands[1])].name + "'(s)!";
						}
						else
						{
							compileText.text = "No item exists with the id of " + devCommands[1];
						}
					}
					else
					{
						// NAME ENTERED, replacing underscores with spaces.
						string itemName = devCommands[1].Replace("_", " ");

						Debug.Log(itemName);
						// i follows the list position so the match can be added by index. The loop
						// stops at the first exact match, and each mismatch writes the not-found
						// text, so that text stays only when nothing matched.
						int i = 0;
						foreach (Item item in tempItemDatabase.items)
						{
							if (item.name == itemName)
							{
								for (int j = 0; j < int.Parse(devCommands[2]); j++)
								{
									tempItemDatabase.AddItemToPlayer(i);
								}
								compileText.text = "Gave the player " + int.Parse(devCommands[2]) + " '" + itemName + "'(s)!";
								break;
							}
							else
							{
								compileText.text = "No item found with given name.";
							}
							i++;
						}
					}
					break;

				case "GiveWeaponID":
				case "GiveWeapon":
					if (devCommands.Length <= 1) { compileText.text = "Missing weapon"; break; }
					// A number is passed to AssignNewWeapon. Otherwise "All" turns on every child
					// of Weapon Placement and "None" turns them all off; any other word leaves the
					// previous result text.
					if (int.TryParse(devCommands[1], out int id))
					{
						WeaponDatabase tempWeaponDatabase = GameObject.Find("Weapon Placement").GetComponent<WeaponDatabase>();
						tempWeaponDatabase.AssignNewWeapon(int.Parse(devCommands[1]));
						compileText.text = "Assigned the player a weapon.";
					}
					else
					{
						bool all = false;
						if (devCommands[1] == "All")
						{
							all = true;
							compileText.text = "Gave the player all weapons.";
						}
						else if (devCommands[1] == "None")
						{
							all = false;
							compileText.text = "Removed all weapons from the player.";
						}
						else
						{
							break;
						}
						Transform weaponsParent = GameObject.Find("Weapon Placement").transform;
						for (int i = 0; i < weaponsParent.childCount; i++)
						{
							// Repurposing 'all' variable to state whether it's active or not.
							weaponsParent.GetChild(i).gameObject.SetActive(all);
						}
					}
					break;

				case "TransportPlayer":
					if (devCommands.Length <= 1) { compileText.text = "Missing destination"; break; }
					// An unknown destination does nothing and keeps the previous result text.
					switch (devCommands[1])
					{
						case "LabyrinthCenter":
							player.transform.position = new Vector3(0, 4, 0);
							break;
						case "TerrorPit":
							player.transform.position = new Vector3(0, -152, -55);
							break;
						case "Random":
							GameObject[] possibleMove = GameObject.FindGameObjectsWithTag("Mappiece");
							// Random picks any object tagged Mappiece and places the player 4
							// units above it.
							player.transform.position = possibleMove[Random.Range(0, possibleMove.Length)].transform.position + Vector3.up * 4;
							break;
					}
					break;

				case "DisturbLabyrinth":
					PlayerSpecialAbilities.InitiateDisturbance();
					break;

				case "Timer":
					if (devCommands.Length <= 2) { compileText.text = "Missing Add/Subtract/Set and seconds"; break; }
					// Adds to, subtracts from or sets Timer.totalSeconds; any other word leaves it
					// unchanged.
					switch (devCommands[1])
					{
						case "Add":
							Timer.totalSeconds += int.Parse(devCommands[2]);
							break;
						case "Subtract":
							Timer.totalSeconds -= int.Parse(devCommands[2]);
							break;
						case "Set":
							Timer.totalSeconds = int.Parse(devCommands[2]);
							break;
					}
					break;

				case "Special":
					if (devCommands.Length <= 1) { compileText.text = "Missing special"; break; }
					switch (devCommands[1])
					{
						case "SpiderUnlimited":
							if (devCommands.Length <= 2) { compileText.text = "Missing true/false"; }
							else
							{
								if (bool.Parse(devCommands[2]) == true) { compileText.text = "Spiders will now lay unlimited eggs."; } else { compileText.text = "Spiders will revert to normal"; }
								// bool.Parse ignores case, so "True" and "true" both work.
								devConsoleBooleans[0] = bool.Parse(devCommands[2]);
							}
							break;
						case "GodMode":
							// God mode turns off the player's collider and gravity, and calling it
							// again turns them back on and restores the normal state.
							if (player.state != States.god)
							{
								player.state = States.god;
								player.GetComponent<Collider>().enabled = false;
								player.GetComponent<Rigidbody>().useGravity = false;
								compileText.text = "Enabled God Mode";
							}
							else
							{
								player.state = States.normal;
								player.GetComponent<Collider>().enabled = true;
								player.GetComponent<Rigidbody>().useGravity = true;
								compileText.text = "Disabled God Mode";
							}
							break;
						default:
							compileText.text = devCommands[1] + " is not a valid Special";
							break;
					}
					break;

				case "RespawnEnemies":
					compileText.text = "Ran enemy algorithm";
					GenerateMap.SpawnEnemies(mapData, gm);
					break;

				case "RespawnTreasures":
					compileText.text = "Ran treasure algorithm";
					GenerateMap.SpawnTreasures(mapData, gm);
					break;

				case "JokesAndPuns":
					List<string> jokes = new List<string>();
					jokes.Add("I searched a list of 10 puns to make me laugh\nNo pun in ten did");
					jokes.Add("What did the cannibal get when he was late for dinner?\nThe cold shoulder");
					jokes.Add("Whats green and smells like paint?\nGreen paint.");
					jokes.Add("What did the buffalo say when his son left him?\nBison");
					jokes.Add("I threw a boomerang a few years ago\nNow I live in constant fear.");
					jokes.Add("I wasn't really sure how I felt when someone stole my mood ring...");
					jokes.Add("I broke my finger last week, but on the other hand, I'm okay.");
					jokes.Add("I, for one, like roman numerals.");
					jokes.Add("Do you think a bird's favorite kind of music is dovestep?");

					compileText.text = jokes[Random.Range(0, jokes.Count)];
					break;

				case "DisplayHud":
					if (devCommands.Length <= 1) { compileText.text = "Missing true/false"; }
					else
					{
						// Only lowercase "true" and "false" are accepted. Anything else leaves the
						// setting and the result text as they were.
						if (devCommands[1] == "true")
						{
							devConsoleShowHud = true;
							compileText.text = "Hud Display set to " + devConsoleShowHud;
						}
						if (devCommands[1] == "false")
						{
							devConsoleShowHud = false;
							compileText.text = "Hud Display set to " + devConsoleShowHud;
						}
					}
					break;

				case "Restart":
				case "restart":
					// Reloads the current scene by build index and clears the equipped weapon
					// index, as the pause menu restart does.
					int sceneID = SceneManager.GetActiveScene().buildIndex;
					SceneManager.LoadScene(sceneID);
					WeaponDatabase.weaponIdEquipped = -1;
					break;

				default:
					compileText.text = devCommands[0] + " is not a valid command.";
					break;
			}

			// Focus is given back after each command so another line can be typed straight away.
			devInput.ActivateInputField();
			devInput.Select();
			lastDevCommand = commandText;
			// Every other command, invalid ones included, marks the console as used. Only an empty
			// line, DisplayHud and JokesAndPuns leave the flag alone.
			if (devCommands[0] != "DisplayHud" && devCommands[0] != string.Empty && devCommands[0] != "JokesAndPuns")
			{
				consoleUsage = true;
			}
		}
	}
}
