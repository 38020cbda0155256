/*
 * Central singleton that builds the level and routes input. Start instantiates every room prefab,
 * activates only the current one, gathers that room's NPCs, chests and totems, spawns the player
 * at its spawn point and then sets up the current mission. Update sends the F key to the current
 * interact object and mouse clicks to NPC dialogue or to closing a door message. NextRoom fades to
 * black, switches rooms, clears the player's door flags and advances the mission. GameOver sinks
 * the player and loads the Menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first constructed instance; every other class reaches the manager through this
    /// field.
    /// </summary>
    public static GameManager instance;
    [SerializeField] GameObject playerPrefab;
    public Camera mainCamera;
    public Player playerInGame;
    public Sprite DeathSprite;
    /// <summary>
    /// These references are set by other code; Update acts on whichever is non-null.
    /// </summary>
    public InteractObject currentInteractObject;
    public NPCObject currentNPCObject;
    public DoorObject currentDoorObject;
    public DoorObject currentSecretObject;
    public GameState currentGameState;
    public GameMission currentGameMission;

    /// <summary>
    /// Indexed by currentRoom, so it needs one entry per room.
    /// </summary>
    public CameraLimit[] cameraLimitArray;
    /// <summary>
    /// Index into spawnedRooms and cameraLimitArray; each fade in BlackPanelAnimation adds one to
    /// it.
    /// </summary>
    public int currentRoom;
    public Transform sonarParent;
    public Animator sonarAnimator;
    public GameObject[] roomPrefabs;
    public List<ChestObject> chestObjects = new List<ChestObject>();
    public List<NPCObject> npcObjects = new List<NPCObject>();
    public List<TotemObjects> totemObjects = new List<TotemObjects>();
    public List<GameObject> spawnedRooms = new List<GameObject>();

    public GameManager()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Rooms and the player must exist before the mission for the serialized currentGameMission
        // is set up and the UI is initialized.
        Initialize();
        CreateMission();
        InGameUIManager.instance.Initialize();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F) && currentInteractObject != null)
        {
            currentInteractObject.Interact();

        }

        // The NPC and door checks are independent, so one click can act on both when both are set.
        if (Input.GetMouseButtonDown(0) && currentNPCObject != null)
        {
            InGameUIManager.instance.ChangeMessageBoxText();
        }

        if (Input.GetMouseButtonDown(0) && currentDoorObject != null)
        {
            InGameUIManager.instance.DestroyMessageBox();
            instance.currentDoorObject = null;
            instance.currentGameState = GameState.CanMove;
        }
    }

    void SpawnPlayer()
    {
        GameObject spawnPlayer = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
        spawnPlayer.name = "Player";
        playerInGame = spawnPlayer.GetComponent<Player>();
        mainCamera.GetComponent<SmoothFollow2D>().m_Target = playerInGame.transform;
    }

    void ChangePlayerPosition()
    {
        // Each room prefab needs a child named "SpawnPoint"; Transform.Find returns null if it is
        // missing.
        Transform spawnPoint = spawnedRooms[currentRoom].transform.Find("SpawnPoint");
        playerInGame.transform.position = spawnPoint.position;
    }

    void SpawnRooms()
    {
        // Every room is created once at the origin, so rooms overlap; CheckRooms keeps only the
        // current one active.
        for (int i = 0; i < roomPrefabs.Length; i++)
        {
            GameObject spawnRoom = Instantiate(roomPrefabs[i], Vector3.zero, Quaternion.identity);
            spawnRoom.name = "Room" + i;
            spawnedRooms.Add(spawnRoom);
        }
    }

    void CheckRooms()
    {
        for (int i = 0; i < spawnedRooms.Count; i++)
        {
            if (i == currentRoom)
            {
                spawnedRooms[i].SetActive(true);
            }
            else
            {
                spawnedRooms[i].SetActive(false);
            }
        }
    }

    void GetInteractObject()
    {
        // The lists are rebuilt each time and hold only the current room's objects.
        npcObjects.Clear();
        chestObjects.Clear();
        totemObjects.Clear();
        // Each room needs children named "NPCS", "Chests" and "Totems". An InteractObject that is
        // not the expected subtype makes GetComponent return null, and that null is added to the
        // list.
        InteractObject[] allNPCObj = spawnedRooms[currentRoom].transform.Find("NPCS").GetComponentsInChildren<InteractObject>();
        InteractObject[] allChestObj = spawnedRooms[currentRoom].transform.Find("Chests").GetComponentsInChildren<InteractObject>();
        InteractObject[] allTotemObj = spawnedRooms[currentRoom].transform.Find("Totems").GetComponentsInChildren<InteractObject>();
        for (int i = 0; i < allNPCObj.Length; i++)
        {
            npcObjects.Add(allNPCObj[i].gameObject.GetComponent<NPCObject>());
        }

        for (int i = 0; i < allChestObj.Length; i++)
        {
            chestObjects.Add(allChestObj[i].gameObject.GetComponent<ChestObject>());
        }

        for (int i = 0; i < allTotemObj.Length; i++)
        {
            totemObjects.Add(allTotemObj[i].gameObject.GetComponent<TotemObjects>());
        }
    }
    /// <summary>
    /// Order matters: the rooms must exist before they are toggled and scanned, and the player must
    /// be spawned before it is moved to the spawn point.
    /// </summary>
    public void Initialize()
    {
        SpawnRooms();
        CheckRooms();
        GetInteractObject();
        SpawnPlayer();
        ChangePlayerPosition();
    }
    #region Creating Missions

    public void ChangeMission()
    {
        // Advances one mission. Past Mission9 the value matches no case, so CreateMission does
        // nothing.
        currentGameMission++;
        CreateMission();
    }
    public void CreateMission()
    {
        switch (currentGameMission)
        {
            case GameMission.Mission1:
                Missions.Mission1();
                break;
            case GameMission.Mission2:
                Missions.Mission2();
                break;
            case GameMission.Mission3:
                Missions.Mission3();
                break;
            case GameMission.Mission4:
                Missions.Mission4();
                break;
            case GameMission.Mission5:
                Missions.Mission5();
                break;
            case GameMission.Mission6:
                Missions.Mission6();
                break;
            case GameMission.Mission7:
                Missions.Mission7();
                break;
            case GameMission.Mission8:
                Missions.Mission8();
                break;
            case GameMission.Mission9:
                Missions.Mission9();
                break;
            default:
                break;
        }

    }
    #endregion

    /// <summary>
    /// Clamps the camera per axis, where index 0 is the minimum and index 1 the maximum. With x
    /// limits [-5, 5], a camera at x = 7 is set to 5.
    /// </summary>
    public void CheckCameraLimit()
    {
        if (mainCamera.transform.position.x <= cameraLimitArray[currentRoom].xMinMaxLimit[0])
        {
            Vector3 newPos = mainCamera.transform.position;
            newPos.x = cameraLimitArray[currentRoom].xMinMaxLimit[0];
            mainCamera.transform.position = newPos;
        }

        if (mainCamera.transform.position.x >= cameraLimitArray[currentRoom].xMinMaxLimit[1])
        {
            Vector3 newPos = mainCamera.transform.position;
            newPos.x = cameraLimitArray[currentRoom].xMinMaxLimit[1];
            mainCamera.transform.position = newPos;
        }

        if (mainCamera.transform.position.y <= cameraLimitArray[currentRoom].yMinMaxLimit[0])
        {
            Vector3 newPos = mainCamera.transform.position;
            newPos.y = cameraLimitArray[currentRoom].yMinMaxLimit[0];
            mainCamera.transform.position = newPos;
        }

        if (mainCamera.transform.position.y >= cameraLimitArray[currentRoom].yMinMaxLimit[1])
        {
            Vector3 newPos = mainCamera.transform.position;
            newPos.y = cameraLimitArray[currentRoom].yMinMaxLimit[1];
            mainCamera.transform.position = newPos;
        }
    }

    public void NextRoom()
    {
        StartCoroutine(BlackPanelAnimation(1.5f));

    }

    /// <summary>
    /// Fades the black panel in, switches rooms while the screen is black, waits 1 s and fades back
    /// out. Then it clears the player's door flags, advances the mission and restores CanMove.
    /// </summary>
    public IEnumerator BlackPanelAnimation(float aTime)
    {
        Image blackPanel = InGameUIManager.instance.blackPanel;
        blackPanel.gameObject.SetActive(true);
        Color mBlackPanelColor = blackPanel.color;
        mBlackPanelColor.a = 0f;
        blackPanel.color = mBlackPanelColor;
        float aValue = 1f;
        float alpha = blackPanel.color.a;
        // t grows by deltaTime/aTime per frame; with aTime 1.5 at 60 fps that is about 0.011, so
        // about 90 frames. The final alpha stays just below the target.
        for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
        {
            Color newColor = blackPanel.color;
            newColor.a = Mathf.Lerp(alpha, aValue, t);
            blackPanel.color = newColor;
            yield return null;
        }
        // The current room is activated and scanned, and the player moved, only while the panel is
        // fully dark.
        currentRoom += 1;
        CheckRooms();
        GetInteractObject();
        ChangePlayerPosition();
        yield return new WaitForSeconds(1);
        aValue = 0f;
        // The fade back starts from whatever alpha the first loop reached.
        alpha = blackPanel.color.a;
        for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
        {
            Color newColor = blackPanel.color;
            newColor.a = Mathf.Lerp(alpha, aValue, t);
            blackPanel.color = newColor;
            yield return null;
        }
        blackPanel.gameObject.SetActive(false);
        // Cleared so the next room's door needs its own key, puzzle or secret.
        playerInGame.isHaveKey = false;
        playerInGame.isFinishPuzzle = false;
        playerInGame.isSecretSucces = false;
        // A key chest also calls ChangeMission, so a room with a key chest advances the mission
        // twice.
        ChangeMission();
        currentGameState = GameState.CanMove;
    }

    public void GameOver()
    {
        StartCoroutine(DeathAnim(3f));
    }

    /// <summary>
    /// Moves the player 5 units down over time seconds, shows the death sprite, waits 4 s and loads
    /// the "Menu" scene.
    /// </summary>
    public IEnumerator DeathAnim(float time)
    {
        var mElapsedTime = 0f;
        Vector2 mStartingPos = playerInGame.transform.position;
        Vector2 mNewPos = mStartingPos;
        mNewPos.y -= 5;
        while (mElapsedTime < time)
        {
            playerInGame.transform.position = Vector2.Lerp(mStartingPos, mNewPos, (mElapsedTime / time));
            mElapsedTime += Time.deltaTime;
            yield return null;
        }
        // The animator is disabled first so it cannot overwrite the death sprite.
        playerInGame.animator.enabled = false;
        playerInGame.spriteRenderer.sprite = DeathSprite;
        yield return new WaitForSeconds(4);
        SceneManager.LoadScene("Menu");
    }

    public enum GameState
    {
        CanMove,
        MessageBox,
        Interact
    }

    public enum GameMission
    {
        Mission1,
        Mission2,
        Mission3,
        Mission4,
        Mission5,
        Mission6,
        Mission7,
        Mission8,
        Mission9,
    }
}
