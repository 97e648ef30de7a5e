/*
 * Turns mouse and keyboard input on the scene camera into game actions each frame. Left clicks
 * pick up the shovel or stamp, put insects into a wheel, stove or Yaktor, open boxes and open the
 * upgrader; right clicks start digging or begin a sale. Escape toggles the settings window and
 * pauses time, and the scroll wheel drives a clamped zoom that also sets audio levels. A sale runs
 * TableAppear, then a click on the stamp and the paper runs MakeStamp and Sellenergy, then
 * TableDisappear. Most steps share the flags IsShovelInHands and IsStampInHands, the hint text and
 * the static InsectsZone flags.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Tilemaps;
using FMOD.Studio;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class Raycaster : MonoBehaviour
{
    [SerializeField] private GameObject MouseObject;
    /// <summary>
    /// Dug-ground tile variants. A cell holding one of these counts as already dug, and Dig puts a
    /// random one from this list into each cell it digs.
    /// </summary>
    [SerializeField] private List<TileBase> tile = new List<TileBase>();
    [Header("TileMap")]
    [SerializeField] private Tilemap map;
    /// <summary>
    /// Holds at most one OutlineTile, placed on the cell under the cursor while the shovel is held.
    /// </summary>
    [SerializeField] private Tilemap OutlineMap;
    [SerializeField] private Tilemap InsectMap;
    [SerializeField] private Tilemap SpecialTileMap;
    [SerializeField] private TileBase OutlineTile;
    [SerializeField] private TileBase CurrentTile;
    [SerializeField] private TileBase CurrentTileInsect;
    [SerializeField] private TileBase CurrentSpriteTale;
    /// <summary>
    /// World position of the cell that has the outline now, kept so that cell can be cleared when
    /// the cursor reaches another cell.
    /// </summary>
    Vector2 point;

    [SerializeField] private bool IsShovelInHands;
    [SerializeField] private Transform Shovel;

    /// <summary>
    /// Dig cooldown flag: ShovelReload sets it false for 0.33 s after each dig, and a right click
    /// only starts the digging animation while it is true.
    /// </summary>
    [SerializeField] private bool IsShovelCanDelay = true;

    Vector3 ShovelStartScale;

    Animator ShovelAnimator;

    [Header("Shovel")]
    [SerializeField] private ParticleSystem dirt;
    [Header("Shovel")]
    [SerializeField] private ParticleSystem dirt1;

    [SerializeField] private List<Transform> Insects;
    [SerializeField] private TMP_Text text;
    /// <summary>
    /// First child of the wheel, stove or Yaktor under the cursor. Hover code sets it when the hint
    /// appears, and click code and leave code lower its animation.
    /// </summary>
    Transform CurrentInsectAnimWheel;

    [SerializeField] private EnergyConverter energyConverter;

    public static bool IsMoveToShovelFirstTime = true;

    [SerializeField] private bool IsStampInHands;
    [SerializeField] private Transform Stamp;
    [SerializeField] private Transform Cups;
    [SerializeField] private Animator Table;
    [SerializeField] private Transform Contract;

    Vector3 StampStartPos;

    /// <summary>
    /// Invoked when Escape is pressed while the upgrader is open, instead of opening the settings
    /// window.
    /// </summary>
    public static UnityEvent OnSettingsClosed = new UnityEvent();

    [SerializeField] private CanvasGroup BlackScreen;
    [SerializeField] private CanvasGroup WhiteScreen;
    [SerializeField] private GameObject[] InsectsForBox;
    [SerializeField] private Transform BoxForInsects;

    [SerializeField] private Transform CameraPosO;
    [SerializeField] private Transform CameraPosI;
    [SerializeField] private Transform CameraClone;

    private bool IsSettingsOpened = false;
    [SerializeField] private Transform SettingsWindow;
    [SerializeField] private UIButtons buttons;

    private bool IsCameraOnWayToShovel = false;
    [SerializeField] private Transform GoToShovelText;

    [SerializeField] private float ZoomSpeed;
    Camera cam;
    /// <summary>
    /// Velocity that SmoothDamp reads and writes by ref. It must keep its value between frames for
    /// the zoom to ease.
    /// </summary>
    private float SmoothVelocity = 1;
    /// <summary>
    /// Zoom closeness from 0 to 1, where 1 is size 5. It sets emitter volume and the digging audio
    /// parameter.
    /// </summary>
    [SerializeField, Range(0, 1)] float t = 1;
    [SerializeField] private Canvas MainCanvas;

    public static bool IsDigging;

    /// <summary>
    /// Zoom target: scroll input is added to it, and the camera size eases toward it.
    /// </summary>
    private float nextOrtographicSize;
    [SerializeField] private float TimeForZooming;
    [SerializeField] private Transform AdminConsole;

    private void Start()
    {
        cam = GetComponent<Camera>();
        // SubscribeEvents waits until Timer raises TimerEventsIsNotNull.
        Timer.TimerEventsIsNotNull.AddListener(delegate { SubscribeEvents(); });
    }
    void Update()
    {
        // Cursor world position. Later in the frame the held shovel is moved to it.
        Vector3 newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        MouseObject.transform.position = newPos;
        if(Input.GetMouseButtonDown(0)){
            RaycastHit2D hit = Raycast();
            // Pick-up is refused while MoveToShovel is still panning the camera.
            if(hit && hit.transform.tag == "Shovel" && !IsShovelInHands && !IsCameraOnWayToShovel){
                PickUpShovel(hit);
            }
            if (hit && hit.transform.tag == "InsectsWheel")
            {
                InsectInWheel wheel = hit.transform.GetComponent<InsectInWheel>();
                Debug.Log(wheel.IsInsectInWheel);
                // Needs an empty slot and at least one insect. CurrentInsectAnimWheel was set by
                // the hover code, which shows the hint once the cursor is over this target.
                if (!wheel.IsInsectInWheel && InsectsCount.count > 0)
                {
                    wheel.SetInsectTo();
					text.gameObject.SetActive(false);
					CurrentInsectAnimWheel.GetComponent<WheelAnimInsect>().AnimDown();
				}
			}
            if (hit && hit.transform.tag == "Stove")
            {
                InsectInStove stove = hit.transform.GetComponent<InsectInStove>();
                if (!stove.IsInsectInStove && InsectsCount.count > 0)
                {
                    stove.SetInsectTo();
					text.gameObject.SetActive(false);
					CurrentInsectAnimWheel.GetComponent<WheelAnimInsect>().AnimDown();
				}
            }
            if (hit && hit.transform.tag == "Yaktor")
            {
                YaktorEnergy yaktor = hit.transform.GetComponent<YaktorEnergy>();
                if (!yaktor.IsInsectIn && InsectsCount.count > 0)
                {
                    yaktor.SetInsectTo();
					text.gameObject.SetActive(false);
					CurrentInsectAnimWheel.GetComponent<WheelAnimInsect>().AnimDown();
				}
            }
            // Clearing IsInsectsInside afterwards lets a box open only once.
            if (hit && hit.transform.tag == "Box" && hit.transform.GetComponent<Box>().IsInsectsInside)
            {
                Box box = hit.transform.GetComponent<Box>();
                box.InitializeArray(InsectsForBox);
                box.InitializeBoxForInsects(BoxForInsects);
                box.OpenBox();
                hit.transform.GetComponent<Box>().IsInsectsInside = false;
            }
			// The stamp's collider is turned off because the stamp now follows the cursor. Without
			// this, the ray at the cursor would hit the stamp rather than the Paper under it.
			if (hit && hit.transform.tag == "Stamp" && !IsStampInHands)
            {
                AudioManager.Instance.PlayOneShot(FMODEvents.instance.Click, this.transform.position);
				Stamp = hit.transform;
				StampStartPos = Stamp.transform.position;
				Stamp.GetComponent<BoxCollider2D>().enabled = false;
				IsStampInHands = true;
			}
            if (hit && hit.transform.tag == "Paper" && IsStampInHands)
            {
                StartCoroutine(MakeStamp());
            }

            // The upgrader stops opening once UpgradeCount reaches 5.
            if (hit && hit.transform.tag == "Upgrader" && UpgraderManager.UpgradeCount != 5)
            {
				hit.transform.GetComponent<UpgraderManager>().OpenUpgraderMenu();
				text.gameObject.SetActive(false);
            }
        }
        // Holding V, R and T together shows AdminConsole.
        if(Input.GetKey(KeyCode.V) && Input.GetKey(KeyCode.R) && Input.GetKey(KeyCode.T) && !AdminConsole.gameObject.activeSelf) AdminConsole.gameObject.SetActive(true);
        // Both branches that act return early, so zoom, hover, dragging and right-click handling
        // are skipped that frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(!IsSettingsOpened)
            {
                AdminConsole.gameObject.SetActive(false);
                if (UpgraderManager.IsOpen)
                {
                    OnSettingsClosed.Invoke();
                }
                else
                {
                    SettingsWindow.gameObject.SetActive(true);
                    AudioManager.Instance.TimerMusic.setPaused(true);
                    AudioSettings.PauseSound();
                    IsSettingsOpened = true;
				    Time.timeScale = 0;
                    return;
                }
            }
            else
            {
                AdminConsole.gameObject.SetActive(false);
                AudioManager.Instance.TimerMusic.setPaused(false);
                Time.timeScale = 1;
                AudioSettings.PlaySound();
                SettingsWindow.gameObject.SetActive(false);
                IsSettingsOpened = false;
                return;
            }
        }
        // Pans to the shovel only outside home and not during a sale. The first pan also hides the
        // hint telling the player to go to the shovel.
        if (Input.GetKeyDown(KeyCode.R) && InsectsZone.IsInHome == false && InsectsZone.IsOnSelling == false)
        {
            MoveToShovel();
            if(IsMoveToShovelFirstTime)
            {
                GoToShovelText.gameObject.SetActive(false);
                IsMoveToShovelFirstTime = false;
            }
            
        }
        // While paused, Time.timeScale is 0 and the zoom block is skipped.
        if (Time.timeScale > 0)
        {
            // Scrolling up gives a positive axis value, which lowers the size and zooms in.
            nextOrtographicSize += -Input.GetAxis("Mouse ScrollWheel") * ZoomSpeed;
            if (InsectsZone.IsOnSelling == false)
            {
                cam.orthographicSize = Mathf.SmoothDamp(cam.orthographicSize, nextOrtographicSize, ref SmoothVelocity, TimeForZooming);
            }
            if (InsectsZone.IsInHome == true && InsectsZone.IsOnSelling == false)
            {
                // The target is reset to the clamped current size every frame, so one frame's
                // scroll only nudges SmoothDamp, and SmoothVelocity carries the motion on. At
                // home, size 18 gives t = (25-18)/20 = 0.35.
                nextOrtographicSize = Mathf.Clamp(cam.orthographicSize, 5, 18);
                cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, 5, 18);
                t = Mathf.InverseLerp(25, 5, cam.orthographicSize);
            }
            if (InsectsZone.IsInHome == false && InsectsZone.IsOnSelling == false)
            {
                // Outside the home the cap is 13. t = InverseLerp(20, 5, size), so size 13 gives
                // 7/15, about 0.47.
                nextOrtographicSize = Mathf.Clamp(cam.orthographicSize, 5, 13);
                cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, 5, 13);
                t = Mathf.InverseLerp(20, 5, cam.orthographicSize);
            }
            ObjectSpatializerChecker.EmittersVolume = t;
            // The clamps keep t at or above 0.35, so the value stays between 20 (t = 1) and about
            // 57. During a sale t keeps its last value.
            AudioManager.Instance.SetDiggingParameter(20 / t);
        }
        if (IsStampInHands)
        {
            Vector3 stampVector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Stamp.transform.position = new Vector3(stampVector.x, stampVector.y, 0);
        }

        // The 0.1 by 0.1 box around the hit point collects the tags of every overlapping collider.
        // A Box or Digger overlapping a pit therefore blocks digging there.
        if (Input.GetMouseButtonDown(1))
        {
            RaycastHit2D hit = Raycast();
            Collider2D[] colliders = Physics2D.OverlapBoxAll(hit.point, new Vector2(0.1f, 0.1f), 0);
            List<string> tags = GetTags(colliders);

            if (hit && !tags.Contains("Box") && !tags.Contains("Digger"))
            {
                if(hit.transform.tag == "Pit" || hit.transform.tag == "PitWithInsects")
                {
                    if (IsShovelInHands && IsShovelCanDelay)
                    {
                        // The animation starts unless both map and InsectMap hold a dug tile at
                        // that cell. Dig itself runs later, once the animation gets there.
                        if(!tile.Contains(map.GetTile(map.WorldToCell(hit.point))) || !tile.Contains(InsectMap.GetTile(InsectMap.WorldToCell(hit.point))))
                        ShovelAnimator.SetBool("IsDigging", true);
                    }
                }
                
            }
            // IsOnSelling is set at once, so repeated clicks during the 2 s fade are ignored. It
            // stays set until TableDisappear ends.
            if (hit && hit.transform.tag == "MoneyTown" && EnergyCount.Count > 0 && !InsectsZone.IsOnSelling && !UIButtons.IsReturning)
            {
                hit.transform.DOShakeRotation(0.5f, 1, 10, 90, true).OnComplete(() => { hit.transform.DORotate(Vector3.zero, 0.5f); });
                InsectsZone.IsOnSelling = true;
                AudioManager.Instance.PlayOneShot(FMODEvents.instance.Click, this.transform.position);
				StartCoroutine(TableAppear(2f, 2f));
            }
			
        }


        if (IsShovelInHands)
        {
            Shovel.position = new Vector3(newPos.x, newPos.y, 0);
        }
        if (Input.GetKeyDown(KeyCode.Space) && IsShovelInHands)
        {
            DropShovel();
        }
        // Hover raycast, made every frame whatever the mouse buttons are doing.
        RaycastHit2D raycast = Raycast();

		if (raycast)
        {
            // The outline only moves when the cursor enters a cell that has no outline yet. The
            // old cell, found from the stored point, is cleared first.
            if (raycast.transform.tag == "Pit" || raycast.transform.tag == "PitWithInsects" || raycast.transform.tag == "Box" || raycast.transform.tag == "Digger")
            {
                if(OutlineMap.GetTile(OutlineMap.WorldToCell(raycast.point)) != OutlineTile && IsShovelInHands)
                {
                    if(CurrentTile != null || CurrentTileInsect != null)
                    {
                        OutlineMap.SetTile(OutlineMap.WorldToCell(point), null);
                    }
                    CurrentTile = map.GetTile(map.WorldToCell(raycast.point));
                    CurrentTileInsect = InsectMap.GetTile(InsectMap.WorldToCell(raycast.point));
                    point = raycast.point;
                    CurrentSpriteTale = CurrentTile;
                    OutlineMap.SetTile(map.WorldToCell(raycast.point), OutlineTile);
                }
            }
        }
        if (raycast && raycast.transform.tag == "Upgrader")
        {
            if(!UpgraderManager.IsOpen && Time.timeScale > 0 && UpgraderManager.UpgradeCount != 5) text.gameObject.SetActive(true);
		}

		// The hint shows once per entry, because it needs the text to be inactive. It also reveals
		// the target's first child.
		if (raycast && raycast.transform.tag == "InsectsWheel" && InsectsCount.count > 0 && !text.gameObject.activeSelf && !raycast.transform.GetComponent<InsectInWheel>().IsInsectInWheel)
		{
			text.gameObject.SetActive(true);
			CurrentInsectAnimWheel = raycast.transform.GetChild(0);
			CurrentInsectAnimWheel.gameObject.SetActive(true);
		}

		// && binds tighter than ||, so this runs when nothing is hit or when the hit is none of
		// the four hint targets. It hides the hint and lowers the shown animation.
		if (raycast && raycast.transform.tag != "InsectsWheel" && raycast.transform.tag != "Stove" && raycast.transform.tag != "Yaktor" && raycast.transform.tag != "Upgrader" || !raycast)
		{
			if (text.gameObject.activeSelf)
			{
				text.gameObject.SetActive(false);
				if (CurrentInsectAnimWheel != null)
				{
					CurrentInsectAnimWheel.GetComponent<WheelAnimInsect>().IsWheelDelaying = false;
					CurrentInsectAnimWheel.GetComponent<WheelAnimInsect>().AnimDown();
					CurrentInsectAnimWheel = null;
				}
			}
		}
        if (raycast && raycast.transform.tag == "Stove" && InsectsCount.count > 0 && !text.gameObject.activeSelf && !raycast.transform.GetComponent<InsectInStove>().IsInsectInStove)
        {
			text.gameObject.SetActive(true);
			CurrentInsectAnimWheel = raycast.transform.GetChild(0);
			CurrentInsectAnimWheel.gameObject.SetActive(true);
		}

		if (raycast && raycast.transform.tag == "Yaktor" && InsectsCount.count > 0 && !text.gameObject.activeSelf && !raycast.transform.GetComponent<YaktorEnergy>().IsInsectIn)
		{
			text.gameObject.SetActive(true);
			CurrentInsectAnimWheel = raycast.transform.GetChild(0);
			CurrentInsectAnimWheel.gameObject.SetActive(true);
		}

		// The cursor is hidden while the shovel is held; DropShovel shows it again.
		if (IsShovelInHands)
        {
            Cursor.visible = false;
        }
    }

    /// <summary>
    /// A ray with zero direction returns the collider at the cursor's world point. z = 20 is the
    /// depth passed to ScreenToWorldPoint. While the shop is open, a default hit is returned, which
    /// tests false, so click and hover code see nothing.
    /// </summary>
    RaycastHit2D Raycast()
    {
        if(!Shop.IsShopOpen)
        {
            Vector3 Pos = Input.mousePosition;
            Pos.z = 20;

            return Physics2D.Raycast(cam.ScreenToWorldPoint(Pos), Vector2.zero);

        }
        else return new RaycastHit2D();
        
    }
    private void SubscribeEvents()
    {
        // Listens on Timer event index 3, if that event exists.
        Timer.GetEventToSubscribe(3)?.AddListener(delegate { Example(); });
    }

    IEnumerator ShovelReload(float time)
    {
        IsShovelCanDelay = false;
        yield return new WaitForSeconds(time);
        IsShovelCanDelay = true;
    }
    /// <summary>
    /// The clicked collider is the shovel's first child, so its parent is the shovel. That collider
    /// is turned off so rays reach the tiles beneath, and the tilemap colliders are turned on so
    /// pits can be hit. The Animator is fetched once and then kept.
    /// </summary>
    void PickUpShovel(RaycastHit2D hit)
    {
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.Click, this.transform.position);
        IsShovelInHands = true;
        SetMapColliders(true);
        Shovel = hit.transform.parent;
        Shovel.DOShakeRotation(100, 1.5f, 10, 90, true);
        Shovel.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
        ShovelStartScale = Shovel.transform.localScale;
        Shovel.localScale = new Vector2(Shovel.localScale.x * 1.1f, Shovel.localScale.y * 1.1f);
        Shovel.rotation = Quaternion.Euler(0, 0, -97);
        if (ShovelAnimator == null) ShovelAnimator = Shovel.GetComponent<Animator>();
		ShovelAnimator.enabled = true;
    }
    /// <summary>
    /// Returns one tag per collider, duplicates included, or an empty list for no colliders.
    /// </summary>
    List<string> GetTags(Collider2D[] colliders)
    {
        List<string> tags = new List<string>();

        foreach (var col in colliders)
        {
            tags.Add(col.transform.tag);
        }

        return tags;
    }

    /// <summary>
    /// Public and not called in this file. It re-raycasts at the current cursor rather than reusing
    /// the click's hit.
    /// </summary>
    public void Dig()
    {
        IsDigging = false;
        RaycastHit2D hit = Raycast();
        Vector3 pos = hit.point;
        // Same dug-tile check as when the animation starts. Dig runs later, so the cursor may have
        // moved to another cell, or off the field, since the click.
        if (!tile.Contains(map.GetTile(map.WorldToCell(pos))) || !tile.Contains(InsectMap.GetTile(InsectMap.WorldToCell(pos))))
        {
            if (hit && (hit.transform.tag == "Pit" || hit.transform.tag == "PitWithInsects"))
            {
                dirt.transform.position = pos;
                dirt.Play();
                dirt1.transform.position = pos;
                dirt1.Play();
                Debug.Log(hit.transform.tag);
                // Pits with insects put a random insect from the pool at the dig spot and clear
                // the InsectMap and SpecialTileMap cells. Both kinds of pit get a random dug tile
                // and a ReloadGrass coroutine.
                if(hit.transform.tag == "PitWithInsects")
                {
                    // Random.Range with ints excludes the upper bound, so any index of Insects can
                    // be picked.
                    Transform InsectTransform = Insects[Random.Range(0, Insects.Count)];
                    InsectTransform.position = pos;
                    InsectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    InsectTransform.rotation = Quaternion.Euler(0, 0, Random.Range(-180f, 180f));
                    InsectTransform.gameObject.SetActive(true);
                    InsectMap.SetTile(InsectMap.WorldToCell(pos), null);
                    SpecialTileMap.SetTile(SpecialTileMap.WorldToCell(pos), null);
                    map.SetTile(map.WorldToCell(pos), tile[Random.Range(0, tile.Count)]);
                    CurrentTile = map.GetTile(map.WorldToCell(hit.point));
                    CurrentSpriteTale = CurrentTile;
                    ReloadGrass reload = new ReloadGrass(map, pos);
                    StartCoroutine(SpawnerInsects.GrassReload(reload));
                }
                else
                {
					map.SetTile(map.WorldToCell(pos), tile[Random.Range(0, tile.Count)]);
					InsectMap.SetTile(InsectMap.WorldToCell(pos), null);
					CurrentTile = map.GetTile(map.WorldToCell(hit.point));
                    CurrentSpriteTale = CurrentTile;
                    ReloadGrass reload = new ReloadGrass(map, pos);
                    StartCoroutine(SpawnerInsects.GrassReload(reload));
                }
                AudioManager.Instance.PlayOneShot(FMODEvents.instance.Digging, Shovel.position);
                Shovel.DOShakeRotation(100, 1.5f, 10, 90, true);
				// Starts the 0.33 s cooldown that blocks the next right-click dig.
				StartCoroutine(ShovelReload(0.33f));
            }
        }
        
    }
    /// <summary>
    /// Can be called with no shovel held; the outline map is still cleared. Space, going home and
    /// opening the shop call it.
    /// </summary>
    void DropShovel()
    {
        RaycastHit2D hit1 = Raycast();
        if (IsShovelInHands)
        {
            OutlineMap.SetTile(map.WorldToCell(hit1.point), null);
            SetMapColliders(false);
            Shovel.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
            // Scales the shovel to 3 on both axes rather than back to ShovelStartScale.
            DOTween.Sequence()
                .Append(Shovel.DOScaleX(3, 0.25f))
                .Join(Shovel.DOScaleY(3, 0.25f));
            Cursor.visible = true;
            OutlineMap.SetTile(map.WorldToCell(hit1.point), null);
            ShovelAnimator.enabled = false;
            IsShovelInHands = false;
        }
        OutlineMap.ClearAllTiles();
    }

    /// <summary>
    /// A new listener is added each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        UIButtons.OnHomeComing.AddListener(delegate { DropShovel(); });
        UIButtons.OnShopOpenI.AddListener(delegate { DropShovel(); });
    }

    /// <summary>
    /// Tilemap colliders are on only while the shovel is held, so pits can only be raycast then.
    /// </summary>
    void SetMapColliders(bool T)
    {
        InsectMap.GetComponent<TilemapCollider2D>().enabled = T;
        map.GetComponent<TilemapCollider2D>().enabled = T;
    }

    /// <summary>
    /// Timeline: lift and tilt, a 1.4 s riser zoom, at 1.5 s a slam down that calls Sellenergy, 1 s
    /// later a 1 s return to the start, then 1.3 s later TableDisappear. IsStampInHands is cleared
    /// first so the stamp stops following the cursor.
    /// </summary>
    IEnumerator MakeStamp()
    {
        IsStampInHands = false;
        Stamp.DOMoveY(Stamp.position.y + 2, 1);
        Sequence anim = DOTween.Sequence();
        Stamp.DORotate(new Vector3(0, 0, 13.3f), 0.15f);
        StartCoroutine(RiserStamp(1.4f));
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.Riser, this.transform.position);
        yield return new WaitForSeconds(1.5f);
		Stamp.DOMoveY(Stamp.position.y - 2, 0.025f).OnComplete(() => { Sellenergy(); });
		// Moves the camera back up by the 1.1 that RiserStamp moved it down. The canvas goes back
		// to camera space once the size reaches 5.
		cam.transform.DOMoveY(this.transform.position.y + 1.1f, 0.035f);
		cam.DOOrthoSize(5, 0.035f).OnComplete(() => { MainCanvas.renderMode = RenderMode.ScreenSpaceCamera; });
        yield return new WaitForSeconds(1);
        anim.Append(Stamp.DOMove(StampStartPos, 1))
			.Join(Stamp.DORotate(new Vector3(0, 0, 0), 0.9f));
		yield return new WaitForSeconds(1.3f);
        StartCoroutine(TableDisappear(2, 2));
	}
	/// <summary>
	/// Runs when the slam tween finishes: sells the energy, animates the payout from the stamp,
	/// shakes the cups, plays two sounds and removes the energy lights.
	/// </summary>
	void Sellenergy()
	{
        Table.SetBool("Stamp", true);
        EnergyConverter.SellEnergy();
        energyConverter.BuyAnim(Stamp.position);
        ShakeContractCups();
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.PlusMoney, this.transform.position);
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.MakeStamp, this.transform.position);
        EnergyCount.RemoveAllLights();
    }
	
	/// <summary>
	/// Everything moves while the black screen is opaque: zoom reset, office music, camera and
	/// clone to the office position, contract and table shown. The screen is hidden 0.2 s after the
	/// fade-out ends.
	/// </summary>
	private IEnumerator TableAppear(float timeIn, float timeOut)
	{
        buttons.StopReturning();
		BlackScreen.gameObject.SetActive(true);
		BlackScreen.DOFade(1, timeIn);
		yield return new WaitForSeconds(timeIn);
        cam.orthographicSize = 5;
        // The out parameters write the fields CurrSoundVol and OfficeMus, which MusicOfficeStop
        // and OnDestroy read later.
        MusicOfficeStart(out CurrSoundVol, out OfficeMus);
		BlackScreen.DOFade(0, timeOut);
        Camera.main.transform.position = CameraPosO.position;
        CameraClone.position = CameraPosO.position;
		Contract.gameObject.SetActive(true);
        Table.enabled = true;
        AudioManager.Instance.PlayOneShot(FMODEvents.instance.PaperAppear, transform.position);
		yield return new WaitForSeconds(timeOut + 0.2f);
        BlackScreen.gameObject.SetActive(false);
	}
    /// <summary>
    /// IsOnSelling is cleared only at the very end, so a new sale can't start until the fade has
    /// finished.
    /// </summary>
    private IEnumerator TableDisappear(float timeIn, float timeOut)
	{
		BlackScreen.gameObject.SetActive(true);
		BlackScreen.DOFade(1, timeIn);
		yield return new WaitForSeconds(timeIn);
        MusicOfficeStop();
		BlackScreen.DOFade(0, timeOut);
		Camera.main.transform.position = CameraPosI.position;
		CameraClone.position = CameraPosI.position;
		Contract.gameObject.SetActive(false);
        Table.enabled = false;
        Table.SetBool("Stamp", false);
        IsStampInHands = false;
        Stamp.GetComponent<BoxCollider2D>().enabled = true;
		yield return new WaitForSeconds(timeOut);
        BlackScreen.gameObject.SetActive(false);
        InsectsZone.IsOnSelling = false;
	}
	private void Example()
	{
        Debug.Log("IS WORKING");
	}
    /// <summary>
    /// Public way to leave the office without stamping. It does nothing while the stamp is held.
    /// </summary>
    public void TableDisappearReference()
    {
        if (!IsStampInHands)
        {
            StartCoroutine(TableDisappear(2, 2));
        }
    }
    
    float CurrSoundVol;
    private EventInstance OfficeMus;

    /// <summary>
    /// Saves the sound volume, locks it, sets it to zero, then starts an office music instance and
    /// pauses the timer and main music.
    /// </summary>
    void MusicOfficeStart(out float Vol, out EventInstance Mus)
    {
        Vol = AudioSettings.SoundVolume;
        AudioSettings.IsSoundVolumeCanChange = false;

        AudioSettings.SoundVolume = 0;
        Mus = RuntimeManager.CreateInstance(FMODEvents.instance.OfficeMusic);
        Mus.start();
        StartCoroutine(AudioManager.Instance.PauseTimerMusicC());
        StartCoroutine(AudioManager.Instance.PauseMusic());
    }

    private void OnDestroy()
    {
        // A win by a sale ends the scene at the office, before TableDisappear runs MusicOfficeStop,
        // so what MusicOfficeStart did is undone here.
        if (!AudioSettings.IsSoundVolumeCanChange)
        {
            AudioSettings.IsSoundVolumeCanChange = true;
            AudioSettings.IsMusicVolumeCanChange = true;
            AudioSettings.SoundVolume = CurrSoundVol;
            OfficeMus.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            OfficeMus.release();
        }
    }

    /// <summary>
    /// Lets the office music fade out, unlike OnDestroy's immediate stop. It then unlocks and
    /// restores the saved volume and resumes the other music.
    /// </summary>
    void MusicOfficeStop()
    {
        AudioSettings.IsSoundVolumeCanChange = true;
        AudioSettings.SoundVolume = CurrSoundVol;

        OfficeMus.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        OfficeMus.release();
        StartCoroutine(AudioManager.Instance.PlayTimerMusicC());
        StartCoroutine(AudioManager.Instance.PlayMusic());

    }

    /// <summary>
    /// The canvas goes to world space for the 1.4 s zoom to size 4 and the 1.1 drop.
    /// </summary>
    IEnumerator RiserStamp(float time)
    {
        float CurrTime = 0;
        float CurrVol = 1;
        Sequence sequence = DOTween.Sequence();
		MainCanvas.renderMode = RenderMode.WorldSpace;
		sequence.Append(cam.DOOrthoSize(4, 1.4f))
            .Join(cam.transform.DOMoveY(cam.transform.position.y - 1.1f, 1.4f));
		// CurrTime is not advanced, so the loop ends on volume. With time 1.4 each frame takes
		// 0.014 off, so 72 frames bring it from 1 to below zero.
		while (CurrTime < time && CurrVol > 0)
        {

            CurrVol = Mathf.Clamp01(CurrVol);
            CurrVol -= time / 100;
			OfficeMus.setVolume(CurrVol);
            yield return null;
        }
    }

	/// <summary>
	/// Iterating a Transform gives its children. Each cup shakes for 1 s and its end value is set
	/// to its starting position.
	/// </summary>
	void ShakeContractCups()
    {
        foreach (Transform Cup in Cups)
        {
            Vector3 currPos = Cup.position;
            Cup.DOShakePosition(1, 4, 10, 90, false, true).ChangeEndValue(currPos, -1, false);
        }
    }
    /// <summary>
    /// Pans this object, the camera, to the shovel over 1 s and ignores repeats until the Y tween
    /// completes.
    /// </summary>
    void MoveToShovel()
    {
        if (!IsCameraOnWayToShovel)
        {
			Vector2 end = Shovel.position;
			Sequence seq = DOTween.Sequence();
			IsCameraOnWayToShovel = true;
            seq.Append(transform.DOMoveX(end.x, 1)).Join(transform.DOMoveY(end.y, 1).OnComplete(() => { IsCameraOnWayToShovel = false; }));
        }
    }
}
