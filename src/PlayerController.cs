/*
 * Runs the player side of a game: Awake instantiates three pawns (the saved default, transformer
 * and dragon), keeps one active and wires it to the static InputController events, and the switch
 * methods move that role to another pawn at the same position. It also counts distance and coins
 * for the run and owns the booster stock, which is saved on level exit. On Die it stores money and
 * score, uploads the score and raises onPlayerDeath.
 */
using UnityEngine;

using UnityEngine.UI;


public class PlayerController : MonoBehaviour
{

    /// <summary>
    /// Raised at the end of Die; PlayerUIController subscribes here to hide the pause button and
    /// show the end menu.
    /// </summary>
    public delegate void OnPlayerDeath();
    public event OnPlayerDeath onPlayerDeath;


    public static PlayerController playerController;

    PlayerPawn playerPawn;
    PlayerPawn defaultPawn;

    [SerializeField]
    PlayerPawn[] defaultPawns;

    [SerializeField]
    PlayerPawn transformerPawn;
    [SerializeField]
    PlayerPawn dragonPawn;

    public PlayerPawn SetPlayer
    {
        set { playerPawn = value; }
    }

    public PlayerPawn GetPlayer
    {
        get { return playerPawn; }
    }

    private Vector3 StartPos;

    private BoostersManager m_boostersManager = new BoostersManager();
    public BoostersManager PlayerBoosters
    {
        get{return m_boostersManager;}
    }

    /// <summary>
    /// Last computed distance, which stops changing once the pawn is no longer alive.
    /// </summary>
    private int completeDistance;
    /// <summary>
    /// Distance gained by teleports in SpawnOnSafeBlock, subtracted so that respawns do not count
    /// as travel.
    /// </summary>
    private int distanceOffset = 0;

    // Дистанция, пройденная в текущей игре
    public int TraveledDistance
    {
        get
        {
            // Example: StartPos.z 0, pawn at z 150 and offset 20 give 130; after death the getter
            // keeps returning the last value.
            if (playerPawn.IsAlive)
                completeDistance = (int)Mathf.Abs(StartPos.z - playerPawn.Location.z) - distanceOffset;
            return completeDistance;
        }
    }

    private int coinsPickedUp;

    // Количество монет, поднятых в текущей игре
    public int Coins
    {
        get { return coinsPickedUp; }
    }

    // Добавляет монеты к текущей игре
    public void AddCoins(int c = 1)
    {
        coinsPickedUp += c;
    }
    PlayerPawn[] pawnsPool;
    [SerializeField]
    private float _switchPawnCountDown = 1;

    void Awake()
    {

        // GetInt returns 0 when the key is missing, so the first default pawn is used unless
        // another index was saved.
        defaultPawn = defaultPawns[PlayerPrefs.GetInt("DefaultPawnIndex")];
        

        // Index order is relied on elsewhere: 0 default, 1 transformer, 2 dragon; all three appear
        // at this object's position with the default pawn's rotation, and only index 0 stays
        // active.
        pawnsPool = new PlayerPawn[3];
        pawnsPool[0] = ((GameObject)Instantiate(defaultPawn.gameObject, transform.position, defaultPawn.transform.rotation)).GetComponent<PlayerPawn>();
        pawnsPool[1] = ((GameObject)Instantiate(transformerPawn.gameObject, transform.position, defaultPawn.transform.rotation)).GetComponent<PlayerPawn>();

        pawnsPool[1].gameObject.SetActive(false);

        pawnsPool[2] = ((GameObject)Instantiate(dragonPawn.gameObject, transform.position, defaultPawn.transform.rotation)).GetComponent<PlayerPawn>();
        pawnsPool[2].gameObject.SetActive(false);
        
        // Must happen here, since OnEnable runs right after Awake and binds input to playerPawn.
        SetPlayer = pawnsPool[0];
    }

    void Start()
    {
        StartPos = playerPawn.Location;
        World.onLevelExit += m_boostersManager.SavePrefs;
        _switchPawnTimeLeft = 0;
        StartCoroutine(Coroutines.InvokeActionWithDelay(0.01f, m_boostersManager.LoadFromPrefs));
    }
    void LateUpdate()
    {
        if (Input.GetKeyUp(KeyCode.R))
			Application.LoadLevel(Application.loadedLevel);
		if (Input.GetKeyUp(KeyCode.M))
			Application.LoadLevel(0);

        // Switch Pawns
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            HardSwitchPawn(0);
        }else if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            HardSwitchPawn(1);
        }else if(Input.GetKeyDown(KeyCode.Alpha3))
        {
            HardSwitchPawn(2);
        }

        // The cooldown stops being decremented once it drops below zero; pawn-switching boosters
        // wait until it is at or below zero.
        if(_switchPawnTimeLeft >= 0)
            _switchPawnTimeLeft -= Time.deltaTime;
    }

    public void SwitchToDefaultPawn()
    {
        HardSwitchPawn();
    }

    public void SwitchToDefaultPawnSoftly()
    {
        SoftSwitchPawn();
    }

    /// <summary>
    /// Order matters: input is unbound from the old pawn before it sleeps, the new pawn takes its
    /// position and is activated and assembled, then it gets the input and the cooldown restarts.
    /// </summary>
    public void HardSwitchPawn(int pawnIndex = 0)
    {
        UnbindDelegates(GetPlayer);

        Vector3 pos = GetPlayer.Location;

        GetPlayer.Sleep();

        pawnsPool[pawnIndex].Location = pos;
        SetPlayer = pawnsPool[pawnIndex];
        GetPlayer.gameObject.SetActive(true);

        GetPlayer.Assemble();

        BindDelegates(GetPlayer);
        _switchPawnTimeLeft = _switchPawnCountDown;
    }

    public void SoftSwitchPawn(int pawnIndex = 0)
    {
        UnbindDelegates(GetPlayer);

        Vector3 pos = GetPlayer.Location;

        GetPlayer.Sleep();

        pawnsPool[pawnIndex].Location = pos;
        SetPlayer = pawnsPool[pawnIndex];
        GetPlayer.gameObject.SetActive(true);

        GetPlayer.Assemble();

        BindDelegates(GetPlayer);
        _switchPawnTimeLeft = _switchPawnCountDown;
    }

    void OnEnable()
    {
        playerController = this;

        BindDelegates(playerPawn);
    }

    void OnDisable()
    {
        playerController = null;

        UnbindDelegates(playerPawn);
    }

    /// <summary>
    /// These events are static, so every Bind needs a matching Unbind; binding the same pawn twice
    /// would call its handlers twice per gesture.
    /// </summary>
    public void BindDelegates(PlayerPawn pawn)
    {
        InputController.e_OnUpGesture += pawn.Jump;
        InputController.e_OnDownGesture += pawn.Crouch;
        InputController.e_OnTouching += pawn.Fire;
        InputController.e_OnLeftGesture += pawn.LoseShift;
    }

    public void UnbindDelegates(PlayerPawn pawn)
    {
        InputController.e_OnUpGesture -= pawn.Jump;
        InputController.e_OnDownGesture -= pawn.Crouch;
        InputController.e_OnTouching -= pawn.Fire;
        InputController.e_OnLeftGesture -= pawn.LoseShift;
    }

    // Спавнит нового игрока
    public virtual void SpawnOnSafeBlock()
    {

        MapSpawner.mapSpawner.GetAndAttachBlockByName("SafeBlock");

        float tD = Mathf.Abs(StartPos.z - playerPawn.Location.z); // Сохраняем текущие значения

        playerPawn.Location =
            MapSpawner.mapSpawner.PlayerBlock.GetComponent<SafeBlock>().SpawnPosition;

        // Example: 100 units travelled before the teleport and 130 after adds 30 to
        // distanceOffset, so TraveledDistance stays at 100.
        tD = Mathf.Abs(StartPos.z - playerPawn.Location.z) - tD;

        distanceOffset += (int)tD;

		// Only the camera's z is set to the pawn's new z; x and y are kept.
		Vector3 cameraPos = CameraFollow.playerCamera.transform.position;
		cameraPos.z = playerPawn.Location.z;
		CameraFollow.playerCamera.transform.position = cameraPos;

        playerPawn.LoseShift();

        playerPawn.Reset();
    }

    public void Shift()
    {
        playerPawn.Shift();
    }

    float _switchPawnTimeLeft = 0;

    public void TryUseBooster(int index)
    {
        // Boosters are refused while the transformer or dragon pawn is active, or when the world
        // disables them.
        if(!World.world.UseBoosters || playerPawn == pawnsPool[1] || playerPawn == pawnsPool[2])
            return;


        // A shield needs stock and no active shield; a dragon or transformer needs stock and an
        // elapsed switch cooldown, and each use removes one from the stock.
        if(index == 0 && m_boostersManager.ShieldAmount > 0 && !playerPawn.Boosters[0].IsActive )
        {
            playerPawn.UseBooster(0);
            m_boostersManager.RemoveShield();
        }
        else if(index == 1 && m_boostersManager.DragonsAmount > 0 && _switchPawnTimeLeft <= 0)
        {
            playerController.HardSwitchPawn(2);
            m_boostersManager.RemoveDragon();
        }
        else if(index == 2 && m_boostersManager.TransformersAmount > 0 && _switchPawnTimeLeft <= 0)
        {
            playerController.HardSwitchPawn(1);
            m_boostersManager.RemoveTransformer();
        }
    }

    public virtual void Die()
    {
        // TraveledDistance feeds both the score and the upload; if the pawn is already dead, both
        // get the cached value.
        GamePrefs.AddPlayerMoney(Coins);
        GamePrefs.SetScore(TraveledDistance);
        SocialWorld.UploadScore(TraveledDistance);

        if(onPlayerDeath != null)
            onPlayerDeath();
    }
}
