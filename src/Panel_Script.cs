/*
 * Controls one tile on the puzzle grid from spawn to despawn. It sets up sprites and attribute
 * overlays for the tile's number and type, slides it to new cells, absorbs a merged partner,
 * reacts to bombs and item deletion, and plays face, shake and beat-sound effects. Board state is
 * shared through Data_Manager.Instance and its BlockCreate_Manager, whose m_Panel_List and
 * m_Panel_Array this class edits when a tile leaves the board. A merge happens in two steps:
 * MoveAndDeletePanel tweens the tile, doubles its number and sets JustCombine, and
 * CombineAnimation then consumes that flag to play the reaction. Face coroutines are started and
 * stopped by string name and coordinate through the isCombineAnim, isAnotherAnimating and
 * isBeatAnimation flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Script : MonoBehaviour
{
    /// <summary>
    /// Cached transform, assigned in Start. SetPos, MovePanel, MoveAndDeletePanel and the shake
    /// coroutines refill it from transform when it is null, because they can run before Start has
    /// assigned it.
    /// </summary>
    public Transform thisTransform;
    public Transform rootTransform;
    public TextMeshPro m_BlockNumText;

    public int m_BlockNum;

    /// <summary>
    /// Grid index of the tile. MovePanel, MoveAndDeletePanel and SwitchPosition update it, and
    /// Remove, Bomb, CheckCombineTile and the fruit effects use it to address m_Panel_Array and the
    /// background grid.
    /// </summary>
    public Vector2 Pos;

    private Touch_Manager touch_Manager;

    /// <summary>
    /// Start overwrites localScale with this value on all three axes, so the prefab's own scale is
    /// replaced.
    /// </summary>
    [Header("Default Sacle")]
    public float defaultScale = 1;

    public bool WillBlockMove = false;

    public bool nowMoving = false;

    /// <summary>
    /// Set on the partner tile when this tile absorbs it at the end of MoveAndDeletePanelCoroutine,
    /// just before that partner is despawned. OnDespawn clears it.
    /// </summary>
    public bool WillDelete = false;

    public bool isCombining = false;

    /// <summary>
    /// Marks a hidden variant. SetScore and the game-over payout double its points, and hidden face
    /// and body sprites are used for it. MoveEmotionAndCheckSuperCell sets it from
    /// Data_Manager.Instance.isSuperCell in Classic mode, and StartAnimation reassigns it in any
    /// mode for a Normal tile.
    /// </summary>
    public bool isSuperCell = false;

    /// <summary>
    /// While this is true, idleAnim starts no idle coroutine, leaving the face to the beat
    /// animation in AnimScript. StartAnimation sets it; StopAnimation and OnDespawn clear it.
    /// </summary>
    public bool isBeatAnimation = false;

    /// <summary>
    /// Vertical lift added to the y of every tween target in MovePanel and
    /// MoveAndDeletePanelCoroutine. JumpAnimation also uses it as the jump height.
    /// </summary>
    public float yOffset = 0.15f;

    private BlockCreate_Manager blockCreat_Manager;

    private BLOCK_ANIMATION anim_State = BLOCK_ANIMATION.NONE;
    public Animator rootAnimator;

    public SpriteRenderer FaceSprite;
    public SpriteRenderer EyeSprite;
    public SpriteRenderer MouthSprite;
    public SpriteRenderer BodySprite;
    public SpriteRenderer EyeSprite_Animation;
    public SpriteRenderer MouthSprite_Animation;

    public GameObject m_GameOverScore;

    public SpriteRenderer m_Face_SpriteRenderer;
    public SpriteRenderer m_Body_SpriteRenderer;

    public GameObject m_SmokeEffect;

    public Cell_Anim_Script AnimScript;
    public Transform m_Image;

    /// <summary>
    /// Block kind. Normal and Wood keep the head, body and number visible. UpdateCellType treats
    /// any value ordered after Wood as an object block shown through blockTypeObject.
    /// </summary>
    public BlockType cellType = BlockType.Normal;

    public CellType1 attrType1 = CellType1.None;
    public CellType2 attrType2 = CellType2.None;
    public CellType3 attrType3 = CellType3.None;

    /// <summary>
    /// These arrays hold one overlay per non-None value. UpdateCellType activates element (int)type
    /// - 1 of each attribute array and element (int)cellType - (int)BlockType.Stone of
    /// blockTypeObject, so array order must follow the enum order.
    /// </summary>
    public GameObject[] blockTypeObject;
    public GameObject[] attr1TypeObject;
    public GameObject[] attr2TypeObject;
    public GameObject[] attr3TypeObject;

    public TextMeshPro timeBombCountTxt;

    /// <summary>
    /// Cell coordinates as given to SetPos. MovePanel and MoveAndDeletePanel update Pos but leave
    /// these two fields unchanged.
    /// </summary>
    public int x;
    public int y;

    public GameObject body;
    public GameObject head;

    /// <summary>
    /// World position captured in SetPos as the landing spot. CreateMove starts the tile offset
    /// from it and snaps the tile onto it once the slide reaches or passes it.
    /// </summary>
    private Vector3 OriginPos;

    private Vector2 index;
    private DRAG_DIRECTION direction;

    private int[] scoreArray = new int[] { 4, 8, 16, 32, 64, 128, 256, 1024, 2048, 4096, 8192 };

    /// <summary>
    /// Partner tile being absorbed. MoveAndDeletePanel stores it, and it is read only after the
    /// tween completes, so it must still exist at that point.
    /// </summary>
    private Panel_Script WillDetelePanel;

    private float speed = 0.6f; 

    private Vector2 lastScriptPos;

    /// <summary>
    /// True for the whole run of GameOverScoreAnimation. CannotMove checks it to mute the not-move
    /// sound during the game-over sequence.
    /// </summary>
    private bool isGameOverSequence = false;

    private Vector3 TempVector = Vector3.zero;

    private bool isIdleNormal = false;

    /// <summary>
    /// Re-entry guard for CannotMove: a second start while it is set exits at once. SetAnimation
    /// and AddGameOverScore clear it before restarting the coroutine, so their request is not
    /// swallowed.
    /// </summary>
    private bool isCannotMoveAnim = false;

    /// <summary>
    /// Resting local position saved before a shake so it can be restored exactly.
    /// CannotMoveAnimation and CreateBlackSmoke both use it.
    /// </summary>
    private Vector3 OriginPosCannotMove;

    /// <summary>
    /// Guard that keeps overlapping CannotMoveAnimation runs from saving a mid-shake position as
    /// the resting one.
    /// </summary>
    private bool isCannotMoveVibration = false;

    /// <summary>
    /// CannotMove raises this while its mouth sequence plays. Idle_Leader waits on it before each
    /// step so its blink does not overwrite those sprites. StopAnim clears it.
    /// </summary>
    public bool isAnotherAnimating = false;
    public bool isHighNum = false;
    public bool isSecondHighNum = false;
    public bool isMultipleCombine = false;

    /// <summary>
    /// True from combineAnim until the chosen Combine_ coroutine finishes. The idle and CannotMove
    /// coroutines wait for it to clear before touching the face.
    /// </summary>
    public bool isCombineAnim = false;

    /// <summary>
    /// One-shot handoff from MoveAndDeletePanelCoroutine to CombineAnimation. CombineAnimation
    /// returns at once unless this is set, and clears it on use.
    /// </summary>
    public bool JustCombine = false;

    public bool isIdleAnim;

    /// <summary>
    /// Face position saved when IdleFaceAnimCoroutine starts. SetAnimation puts the face back here
    /// after stopping that coroutine.
    /// </summary>
    private Vector3 OriginFacePos;

    /// <summary>
    /// Starting fuse for a TimeBomb attribute; UpdateCellType copies it into timeBombCount.
    /// </summary>
    public int attrValue1 = 0;
    /// <summary>
    /// Remaining fuse shown on the bomb. It is -1 when the tile has no TimeBomb: UpdateCellType
    /// sets -1 first and replaces it only for TimeBomb, and defusing on merge resets it to -1.
    /// </summary>
    public int timeBombCount = 0;

    public bool bonusEffect = false;

    /// <summary>
    /// Awake runs before Start, so rootAnimator is ready for SetPos and Remove even if they are
    /// called before Start.
    /// </summary>
    private void Awake()
    {
        rootAnimator = GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        thisTransform = transform;
        thisTransform.localScale = Vector3.one * defaultScale;
        // The number is a TextMeshPro mesh, so its draw order is set on its MeshRenderer: sorting
        // layer NumText, order 3.
        MeshRenderer mesh = m_BlockNumText.gameObject.GetComponent<MeshRenderer>();
        mesh.sortingLayerName = "NumText";
        mesh.sortingOrder = 3;
        // Start runs once per component instance, so this call sets up only the first appearance;
        // a reused instance gets no second Start.
        OnSpawn();
    }

    /// <summary>
    /// Returns the tile to a neutral Normal state for reuse. It stops every coroutine, updates the
    /// beat music while m_BlockNum still holds the outgoing number, hides the object-block visuals,
    /// and clears the type, the attributes and the movement and state flags. The number itself and
    /// the rank flags such as isHighNum keep their values.
    /// </summary>
    public void OnDespawn()
    {
        StopAllCoroutines();
        CheckDeleteMusic();
        for (int i = 0; i < blockTypeObject.Length; i++)
        {
            blockTypeObject[i].SetActive(false);
        }
        cellType = BlockType.Normal;

        attrType1 = CellType1.None;
        attrType2 = CellType2.None;
        attrType3 = CellType3.None;

        WillBlockMove = false;
        nowMoving = false;
        WillDelete = false;

        isCombining = false;
        isSuperCell = false;
        isBeatAnimation = false;

        anim_State = BLOCK_ANIMATION.NONE;
    }

    /// <summary>
    /// Rebuilds the visible state from cellType, isSuperCell and m_BlockNum, so those must be
    /// assigned before it runs. It ends with UpdateCellType to refresh the overlays.
    /// </summary>
    public void OnSpawn()
    {
        blockCreat_Manager = Data_Manager.Instance.m_BlockCreate_Manager;
        EyeSprite.enabled = true;
        MouthSprite.enabled = true;
        EyeSprite_Animation.enabled = true;
        MouthSprite_Animation.enabled = true;
        m_BlockNumText.GetComponent<Renderer>().enabled = true;
        // Puts the image back at its anchor, undoing any offset a jump left behind.
        m_Image.localPosition = Vector3.zero;
        if (cellType == BlockType.Normal)
        {
            MouthSprite_Animation.transform.localPosition = Vector2.zero;
            EyeSprite_Animation.transform.localPosition = Vector2.zero;

            //입과 눈 애니 부드럽게 돌기 위한 위치
            if (m_BlockNum != 256)
            {
                // The animated eye and mouth parents copy the static sprites' positions, so
                // switching between the two sets does not shift the face. A 256 tile uses a fixed
                // mouth offset instead.
                AnimScript.m_EyeAnimator.transform.parent.transform.localPosition = EyeSprite.transform.localPosition;
                AnimScript.m_MouthAnimator.transform.parent.transform.localPosition = MouthSprite.transform.localPosition;
            }
            else
            {
                AnimScript.m_EyeAnimator.transform.parent.transform.localPosition = EyeSprite.transform.localPosition;
                AnimScript.m_MouthAnimator.transform.parent.transform.localPosition = new Vector3(-0.016f, 0.003f, 0);
            }

            // Only the number 2 gets face and body sprites here (hidden ones for a super cell).
            // Other numbers keep the sprites the tile already has until SetupSprite runs.
            if (m_BlockNum == 2)
            {
                if (isSuperCell)
                {
                    m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face_Hidden[0];
                    m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body_Hidden[0];
                }
                else
                {
                    m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[0];
                    m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[0];
                }
            }

            // No blink loop is started when m_BlockNum is 9999.
            if(m_BlockNum != 9999)
            {
                StartCoroutine("Idle_Normal");
            }
        }
        else if(cellType == BlockType.Wood)
        {
            // Wood uses sprite index 12 and Stone uses 13. Both hide the eyes, mouth and number,
            // so they show no face.
            m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[12];
            m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[12];

            EyeSprite.enabled = false;
            MouthSprite.enabled = false;
            EyeSprite_Animation.enabled = false;
            MouthSprite_Animation.enabled = false;
            m_BlockNumText.GetComponent<Renderer>().enabled = false;
        }
        else if (cellType == BlockType.Stone)
        {
            m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[13];
            m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[13];

            EyeSprite.enabled = false;
            MouthSprite.enabled = false;
            EyeSprite_Animation.enabled = false;
            MouthSprite_Animation.enabled = false;
            m_BlockNumText.GetComponent<Renderer>().enabled = false;
        }
        UpdateCellType();
    }

    /// <summary>
    /// Hides every overlay, then shows only those matching the current attributes and type. Enum
    /// value 0 counts as none: attrType1 = 2 activates element 1 of attr1TypeObject. Calling this
    /// again on a TimeBomb tile reloads the fuse from attrValue1.
    /// </summary>
    public void UpdateCellType()
    {
        for (int i = 0; i < blockTypeObject.Length; i++)
        {
            blockTypeObject[i].SetActive(false);
        }
        for (int i = 0; i < attr1TypeObject.Length; i++)
        {
            attr1TypeObject[i].SetActive(false);
        }
        for (int i = 0; i < attr2TypeObject.Length; i++)
        {
            attr2TypeObject[i].SetActive(false);
        }
        for (int i = 0; i < attr3TypeObject.Length; i++)
        {
            attr3TypeObject[i].SetActive(false);
        }

        if (attrType1 > 0) attr1TypeObject[(int)attrType1 - 1].SetActive(true);
        if (attrType2 > 0) attr2TypeObject[(int)attrType2 - 1].SetActive(true);
        if (attrType3 > 0) attr3TypeObject[(int)attrType3 - 1].SetActive(true);

        // -1 stands for no fuse; only a TimeBomb tile replaces it below.
        timeBombCount = -1;

        if (attrType1 == CellType1.TimeBomb)
        {
            timeBombCount = attrValue1;
            UpdateTimeBomb();
        }

        // A cellType ordered after Wood hides the character and its number and shows its own
        // object, counted from Stone: a type n places past Stone uses element n.
        if ((int)cellType > (int)BlockType.Wood)
        {
            head.SetActive(false);
            body.SetActive(false);
            m_BlockNumText.enabled = false;
            blockTypeObject[(int)cellType - (int)BlockType.Stone].SetActive(true);
        }
        else
        {
            head.SetActive(true);
            body.SetActive(true);
            m_BlockNumText.enabled = true;
        }
    }

    /// <summary>
    /// Passes the current number to Data_Manager.PlusCellGetNum. The merge paths call this right
    /// after UpgradeBlock, so the doubled value is reported.
    /// </summary>
    public void SetStats()
    {
        Data_Manager.Instance.PlusCellGetNum(m_BlockNum);
    }

    /// <summary>
    /// Places the tile at grid cell (x, y) and records its current world position as the landing
    /// spot, so the caller must already have moved the transform there. With a direction, the tile
    /// either slides in through CreateMove when tempCreate is set, or fires the animator's create
    /// trigger. DRAG_DIRECTION.NONE skips both.
    /// </summary>
    public void SetPos(int x, int y, DRAG_DIRECTION direction = DRAG_DIRECTION.NONE)//뿌리는 블록의 위치를 설정(Block_Create에서 사용)
    {
        this.x = x;
        this.y = y;
        if (thisTransform == null)
        {
            thisTransform = transform;
        }

        OriginPos = thisTransform.position;
        Pos = new Vector2(x, y); // map의 도착지점의 index
        if (direction != DRAG_DIRECTION.NONE)
        {
            if (Data_Manager.Instance.tempCreate)
            {
                StartCoroutine("CreateMove", direction);
            }
            else
            {
                rootAnimator.SetTrigger("create");    
            }
        }
    }

    public void CreateMotionEnd()
    {
        rootTransform.localScale = new Vector3(1, 1, 1);
    }

    IEnumerator CreateMotion(DRAG_DIRECTION direction)
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Slides a new tile in along the drag direction. It jumps back 4.5 units vertically or 3 units
    /// horizontally from OriginPos, then moves 0.4 units per frame toward it. Example for UP: the
    /// tile starts 4.5 below; 4.5 / 0.4 = 11.25, so the twelfth frame overshoots and is snapped
    /// onto OriginPos. The local speed hides the speed field.
    /// </summary>
    IEnumerator CreateMove(DRAG_DIRECTION direction)
    {
        bool MoveEnd = false;
        float speed = 0.4f;
        float speedX = 0.0f;
        float speedY = 0.0f;

        float UpDownSpace = 4.5f;
        float LeftRIghtSpace = 3f;

        if (direction == DRAG_DIRECTION.UP)
        {
            thisTransform.position = new Vector3(thisTransform.position.x, thisTransform.position.y - UpDownSpace, thisTransform.position.z);
            speedY = speed;
        }
        else if (direction == DRAG_DIRECTION.DOWN)
        {
            thisTransform.position = new Vector3(thisTransform.position.x, thisTransform.position.y + UpDownSpace, thisTransform.position.z);
            speedY = -speed;
        }
        else if (direction == DRAG_DIRECTION.LEFT)
        {
            thisTransform.position = new Vector3(thisTransform.position.x + LeftRIghtSpace, thisTransform.position.y, thisTransform.position.z);
            speedX = -speed;
        }
        else if (direction == DRAG_DIRECTION.RIGHT)
        {
            thisTransform.position = new Vector3(thisTransform.position.x - LeftRIghtSpace, thisTransform.position.y, thisTransform.position.z);
            speedX = speed;
        }

        // The step is per frame and not scaled by time, so how long the slide takes depends on the
        // frame rate.
        while (!MoveEnd)
        {
            thisTransform.position = new Vector3(
            thisTransform.position.x + speedX,
            thisTransform.position.y + speedY,
            thisTransform.position.z);
            if (direction == DRAG_DIRECTION.UP)
            {
                if (thisTransform.position.y >= OriginPos.y)
                {
                    MoveEnd = true;
                    thisTransform.position = OriginPos;
                }
            }
            else if (direction == DRAG_DIRECTION.DOWN)
            {
                if (thisTransform.position.y <= OriginPos.y)
                {
                    MoveEnd = true;
                    thisTransform.position = OriginPos;
                }
            }
            else if (direction == DRAG_DIRECTION.LEFT)
            {
                if (thisTransform.position.x <= OriginPos.x)
                {
                    MoveEnd = true;
                    thisTransform.position = OriginPos;
                }
            }
            else if (direction == DRAG_DIRECTION.RIGHT)
            {
                if (thisTransform.position.x >= OriginPos.x)
                {
                    MoveEnd = true;
                    thisTransform.position = OriginPos;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }


    /// <summary>
    /// Changes only the number and its label. Sprites, beat sound and rank flags stay as they were
    /// until something like SetupSprite or UpgradeBlock runs.
    /// </summary>
    public void SetNum(int num)
    {
        m_BlockNum = num;
        m_BlockNumText.text = string.Empty + num;
    }

    /// <summary>
    /// Starts a tween to another cell with yOffset added to the target. nowMoving stays true until
    /// the tween completes. The index is stored for the coroutine, which copies it into Pos.
    /// </summary>
    public void MovePanel(Vector3 pos, Vector2 index, DRAG_DIRECTION direction)
    {
        pos = new Vector3(pos.x, pos.y + yOffset, pos.z);
        if (thisTransform == null)
        {
            thisTransform = transform;
        }

        nowMoving = true;
        this.index = index;
        this.direction = direction;
        StartCoroutine("MovePanelCoroutine", pos);
    }

    /// <summary>
    /// Pos changes before the tween begins, so grid lookups by Pos see the destination cell while
    /// the tile is still travelling. The loop waits on a flag set in LeanTween's completion
    /// callback, with the duration taken from BlockCreate_Manager.moveTime. On arrival the face is
    /// reset to idle and nowMoving drops.
    /// </summary>
    IEnumerator MovePanelCoroutine(Vector3 pos)
    {
        Pos = index;

        bool moving = true;
        LeanTween.move(this.gameObject, pos, Data_Manager.Instance.m_BlockCreate_Manager.moveTime).setOnComplete(() =>
        {
            moving = false;
        });

        while (moving == true)
        {
            yield return new WaitForEndOfFrame();
        }

        StopAnim(BLOCK_ANIMATION.NONE);
        SetAnimation(BLOCK_ANIMATION.IDLE);
        nowMoving = false;
    }

    /// <summary>
    /// Applies the same reset MovePanelCoroutine uses on arrival: stop the face coroutines, then
    /// restart the idle loop.
    /// </summary>
    public void ResetIdleAnim()
    {
        StopAnim(BLOCK_ANIMATION.NONE);
        SetAnimation(BLOCK_ANIMATION.IDLE);
    }


    /// <summary>
    /// Like MovePanel, but the tile absorbs panelScript when it lands. In this path the y offset is
    /// added inside the coroutine rather than here.
    /// </summary>
    public void MoveAndDeletePanel(Vector3 pos, Vector2 index, Panel_Script panelScript, Vector2 lastScriptPos, DRAG_DIRECTION direction)
    {
        if (thisTransform == null)
        {
            thisTransform = transform;
        }

        nowMoving = true;
        this.index = index;
        this.direction = direction;
        WillDetelePanel = panelScript;
        this.lastScriptPos = lastScriptPos;
        StartCoroutine("MoveAndDeletePanelCoroutine", pos);
    }

    /// <summary>
    /// Merge sequence after the slide: remove the partner from the list, mark it, adjust the
    /// number, then branch on attrType1. The Bomb branch destroys both tiles without scoring. The
    /// Reverse and default branches upgrade the number, score it, enter the combine state and
    /// despawn the partner. Every branch sets JustCombine. A Fruit tile has attrType1 reset to None
    /// first, so it takes the default branch.
    /// </summary>
    IEnumerator MoveAndDeletePanelCoroutine(Vector3 pos)
    {
        // A vine on the moving tile is removed as soon as the merge begins.
        if(attrType2 == CellType2.Vine)
        {
            attrType2 = CellType2.None;
        }
        pos = new Vector3(pos.x, pos.y + yOffset, pos.z);
        Pos = index;


        bool moving = true;
        LeanTween.move(this.gameObject, pos, Data_Manager.Instance.m_BlockCreate_Manager.moveTime).setOnComplete(() =>
        {
            moving = false;
        });

        while (moving == true)
        {
            yield return new WaitForEndOfFrame();
        }

        // The break effect plays when the absorbed partner carried a vine.
        if (WillDetelePanel.attrType2 == CellType2.Vine)
        {
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BREAKVINE, thisTransform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot, true);
        }
        // In Classic mode, two 2048s merging into the top number, 4096, open the ending popup,
        // with this tile given as its target (m_BlockNum still holds the old number here).
        if (m_BlockNum == 2048)
        {
            if (MainSceneScript.mode == GameMode.Classic)
            {
                Data_Manager.Instance.m_EndingPopUp.GetComponent<EndingPopup>().targetPanel = this;
                Data_Manager.Instance.m_EndingPopUp.SetActive(true);
            }
        }

        isCombining = false;
        blockCreat_Manager.m_Panel_List.Remove(WillDetelePanel);
        WillDetelePanel.WillDelete = true;
        // Both beat-sound removals use the pre-merge number, one for each of the two tiles that
        // held it. The doubled number is added back through SetupSprite during UpgradeBlock.
        Data_Manager.Instance.BeatSoundRemove(m_BlockNum);
        Data_Manager.Instance.BeatSoundRemove(m_BlockNum);

        // In Stage mode a 4096 tile is first set to 2048, so the doubling below brings it back to
        // 4096 rather than 8192.
        if(m_BlockNum == 4096 && MainSceneScript.mode == GameMode.Stage)
        {
            m_BlockNum = 2048;
        }

        // The fruit reward fires at the landing cell, and the attribute is cleared so the later
        // branches treat the tile as plain.
        if (attrType1 == CellType1.Fruit)
        {
            Data_Manager.Instance.m_BlockCreate_Manager.FruitClearEffect((int)Pos.x, (int)Pos.y);
            attrType1 = CellType1.None;
        }

        // Wears down one floor layer of the background cell under the landing spot, if it has any.
        CheckCombineTile();
        
        // A Bomb tile explodes on merge. Both tiles are despawned, this tile's cell in
        // m_Panel_Array is cleared, and no score is added. The partner is despawned with a second
        // argument of 0, this tile with none.
        if (attrType1 == CellType1.Bomb)
        {
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BOMB, thisTransform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot, true);
            ObjectPooler.Get(OBJECTPOOL.CHARACTER).Despawn(WillDetelePanel.gameObject, 0);
            blockCreat_Manager.m_Panel_List.Remove(this);
            blockCreat_Manager.SetPanel_Array((int)Pos.x, (int)Pos.y, null);
            ObjectPooler.Get(OBJECTPOOL.CHARACTER).Despawn(this.gameObject);
            Data_Manager.Instance.Play_SFX(SFX.BOMB, null);
            CheckDeleteMusic();
            JustCombine = true;
        }
        else if (attrType1 == CellType1.Reverse)
        {
            // Reverse divides instead of doubling. With 8, the number becomes 8 / 4 = 2 and
            // UpgradeBlock makes it 4, half the start. A 2 is first raised to 4, so 4 / 4 = 1 and
            // the upgrade gives 2 again. The attribute is cleared first, so the UpdateCellType
            // inside UpgradeBlock hides its overlay.
            attrType1 = CellType1.None;

            if(m_BlockNum == 2) m_BlockNum = 4;

            m_BlockNum /= 4;

            UpgradeBlock();
            SetStats();
            BlockScore(m_BlockNum);
            SetScore();
            SetAnimation(BLOCK_ANIMATION.COMBINE);
            ObjectPooler.Get(OBJECTPOOL.CHARACTER).Despawn(WillDetelePanel.gameObject);
            CheckDeleteMusic();
            JustCombine = true;
        }
        else
        {
            // Merging a TimeBomb tile defuses it. The blast plays at the bomb overlay's position
            // and the fuse resets, after which the UpdateCellType inside UpgradeBlock hides the
            // overlay.
            if (attrType1 == CellType1.TimeBomb)
            {
                Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BREAKDYNAMITE,
                    attr1TypeObject[(int)CellType1.TimeBomb - 1].transform.position, Quaternion.identity, 
                    BlockCreate_Manager.m_EffectRoot, true);

                attrType1 = CellType1.None;
                timeBombCount = -1;
            }
            

            // Order matters: UpgradeBlock doubles m_BlockNum before SetStats, BlockScore and
            // SetScore read it, so a pair of 16s reports, shows and scores 32.
            UpgradeBlock();
            SetStats();
            BlockScore(m_BlockNum);
            SetScore();
            SetAnimation(BLOCK_ANIMATION.COMBINE);
            ObjectPooler.Get(OBJECTPOOL.CHARACTER).Despawn(WillDetelePanel.gameObject);
            CheckDeleteMusic();
            JustCombine = true;
        }
        nowMoving = false;
    }

    /// <summary>
    /// Spawns a pooled score popup at the tile. The world position is converted into the effect
    /// root's local space, and the root is passed as the parent. The value is delivered as text
    /// through SendMessage.
    /// </summary>
    public void BlockScore(int score)
    {
        GameObject scoreObj = ObjectPooler.Get(OBJECTPOOL.SCORE).Spawn(BlockCreate_Manager.m_EffectRoot.transform.InverseTransformPoint(thisTransform.position), Quaternion.identity, BlockCreate_Manager.m_EffectRoot.transform);
        scoreObj.SendMessage("SetText", score.ToString());
    }

    /// <summary>
    /// Removes one floor layer from the background cell at Pos. Floor 2 becomes 1 and returns true.
    /// Floor 1 becomes 0, returns true and, on a Tile mission map, also fires TileClearEffect.
    /// Floor 0 is left alone and returns false.
    /// </summary>
    public bool CheckCombineTile()
    {
        BGPanel_Script bgPanel = Data_Manager.Instance.m_BGPanel_Manager.m_BG_List[(int)Pos.x, (int)Pos.y];

        if (bgPanel.floor > 0)
        {
            bgPanel.SetFloor(bgPanel.floor - 1);
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BREAKTILE, thisTransform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot, true);

            if (bgPanel.floor == 0 && Data_Manager.Instance.m_StageData.mapType == MapMissionType.Tile)
            {
                Data_Manager.Instance.m_BlockCreate_Manager.TileClearEffect((int)Pos.x, (int)Pos.y);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the tile off the board at once, from both the list and the array. It is despawned only
    /// after the animator's base layer reaches a state named End, so an animation leading there
    /// must be playing or be started.
    /// </summary>
    public void Remove()
    {
        blockCreat_Manager.m_Panel_List.Remove(this);
        blockCreat_Manager.SetPanel_Array((int)Pos.x, (int)Pos.y, null);
        StartCoroutine(WaitAnimationAndDespawn());
        Data_Manager.Instance.BeatSoundRemove(m_BlockNum);
        CheckDeleteMusic();
    }

    IEnumerator WaitAnimationAndDespawn()
    {
        // One frame passes before the first check, giving the animator a chance to leave its
        // current state.
        yield return 0;
        while (!rootAnimator.GetCurrentAnimatorStateInfo(0).IsName("End"))
        {
            yield return 0;
        }
        ObjectPooler.Get(OBJECTPOOL.CHARACTER).Despawn(this.gameObject);
    }

    /// <summary>
    /// Applies a bomb hit. Leaf, vine and bush tiles lose only that layer or are handed to the
    /// manager, then return early. Any other tile is removed from the board, despawned, and wears
    /// down the floor under it. Then side effects run, the remaining tiles settle through
    /// MovePanel(NONE), and the board is scanned to see whether any tile can still move.
    /// </summary>
    public void Bomb()
    {
        Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.BOMB, thisTransform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot, true);

        if (isLeaf)
        {
            blockCreat_Manager.CheckLeaves(this);
            return;
        }else if(isVine)
        {
            attrType2 = CellType2.None;
            UpdateCellType();
            return;
        }
        else if(isBush)
        {
            blockCreat_Manager.CheckBush(this);
            return;
        }
        else
        {
            // A fruit reward fires at the bombed cell before the tile goes away.
            if(attrType1 == CellType1.Fruit)
            {
                Data_Manager.Instance.m_BlockCreate_Manager.FruitClearEffect((int)Pos.x, (int)Pos.y);
                attrType1 = CellType1.None;
            }
            blockCreat_Manager.m_Panel_List.Remove(this);
            blockCreat_Manager.SetPanel_Array((int)Pos.x, (int)Pos.y, null);
            ObjectPooler.Get(OBJECTPOOL.CHARACTER).Despawn(gameObject, 0);
            Data_Manager.Instance.BeatSoundRemove(m_BlockNum);
            CheckDeleteMusic();
            CheckCombineTile();
        }

        // Pos still holds this tile's cell after the despawn, so the side-effect check uses the
        // bombed spot.
        blockCreat_Manager.CheckSideEffect((int)Pos.x, (int)Pos.y);
        blockCreat_Manager.MovePanel(DRAG_DIRECTION.NONE);
        // free turns true once a Normal or Wood tile without a vine has an empty in-bounds
        // neighbour that CheckBricks does not block in that direction. Example: a tile at (0, k)
        // skips the left test, because j - 1 is -1.
        bool free = false;
        Panel_Script[,] panelArray = blockCreat_Manager.m_Panel_Array;
        for (int j = 0; j < blockCreat_Manager.mapSizeX; j++)
        {
            for (int k = 0; k < blockCreat_Manager.mapSizeY; k++)
            {
                if (panelArray[j, k] != null)
                {
                    if (panelArray[j, k].cellType == BlockType.Normal || panelArray[j, k].cellType == BlockType.Wood)
                    {
                        if(!panelArray[j,k].isVine)
                        {
                            if (j - 1 >= 0 && panelArray[j - 1, k] == null && !blockCreat_Manager.CheckBricks(j, k, DRAG_DIRECTION.LEFT))
                            {
                                free = true;
                            }
                            if (j + 1 <= blockCreat_Manager.mapSizeX - 1 && panelArray[j + 1, k] == null && !blockCreat_Manager.CheckBricks(j, k, DRAG_DIRECTION.RIGHT))
                            {
                                free = true;
                            }

                            if (k - 1 >= 0 && panelArray[j, k - 1] == null && !blockCreat_Manager.CheckBricks(j, k, DRAG_DIRECTION.DOWN))
                            {
                                free = true;
                            }

                            if (k + 1 <= blockCreat_Manager.mapSizeY - 1 && panelArray[j, k + 1] == null && !blockCreat_Manager.CheckBricks(j, k, DRAG_DIRECTION.UP))
                            {
                                free = true;
                            }
                        }
                        
                    }
                }
            }
        } //Map_Panel_Scrpit에 있는 PanelArray를 돌면서 다 채워졌는지?
        // When no tile can move, a new round of blocks is created. The coroutine runs on the
        // manager, so it does not depend on this despawned tile's GameObject.
        if (!free)
        {
            Data_Manager.Instance.Play_SFX(SFX.REAL_MOVE_SOUND, null);
            blockCreat_Manager.StartCoroutine(blockCreat_Manager.BlockCreateProcess(DRAG_DIRECTION.DOWN));//채워지지 않으면 방향 블록 생성 시작
        }
    }

    /// <summary>
    /// Only the black variant spawns anything: a pooled smoke particle plays at the tile and is
    /// handed back to the pool with a second argument of 1. With isBlack false the method does
    /// nothing.
    /// </summary>
    private void CreateSmokeEffect(bool isBlack = false)
    {
        if (isBlack)
        {
            GameObject effect = ObjectPooler.Get(OBJECTPOOL.BLACKSMOKE).Spawn(thisTransform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot);
            effect.GetComponent<ParticleSystem>().Play();
            ObjectPooler.Get(OBJECTPOOL.BLACKSMOKE).Despawn(effect, 1);
        }
    }

    /// <summary>
    /// Spawns 3 to 6 smoke puffs (the integer overload of Random.Range excludes 7), each moving 0.3
    /// to 1 along each axis. At most half the puffs, rounded down, may go negative on an axis. With
    /// 5 puffs that cap is 2, so at least 3 point right and at least 3 point up.
    /// </summary>
    IEnumerator CreateSmokeEffectCoroutine(bool isBlack)
    {
        int randNum = UnityEngine.Random.Range(3,7);

        int minusXCount = 0;
        int minusYCount = 0;

        for (int i = 0; i < randNum; i++)
        {
            float randX;
            float randY;

            int randXSel = UnityEngine.Random.Range(0, 2);
            int randYSel = UnityEngine.Random.Range(0, 2);

            if(randXSel == 0 && minusXCount < (int)(randNum * 0.5f))
            {
                randX = UnityEngine.Random.Range(-1f, -0.3f);
                minusXCount++;
            }
            else
            {
                randX = UnityEngine.Random.Range(0.3f, 1f);
            }
            if (randYSel == 0 && minusYCount < (int)(randNum * 0.5f))
            {
                randY = UnityEngine.Random.Range(-1f, -0.3f);
                minusYCount++;
            }
            else
            {
                randY = UnityEngine.Random.Range(0.3f, 1f);
            }

            GameObject effect = Instantiate(m_SmokeEffect, thisTransform.position, Quaternion.identity);
            SmokeEffect_Script particle = effect.GetComponent<SmokeEffect_Script>();
            particle.SetDirection(randX, randY);
            if (isBlack)
            {
                effect.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.5f);
            }
        }
        yield return new WaitForEndOfFrame();
    }


    /// <summary>
    /// Teleports the tile: the grid index and the world x and y change at once, and z is kept.
    /// Unlike MovePanel, no yOffset is added and no tween plays.
    /// </summary>
    public void SwitchPosition(Vector2 index, Vector2 pos)
    {
        Pos = index;
        this.index = index;
        thisTransform.position = new Vector3(pos.x, pos.y, thisTransform.position.z);
    }

    /// <summary>
    /// Adds the new number to the score, doubled for a super cell: a super 64 adds 128.
    /// </summary>
    private void SetScore()
    {
        if(isSuperCell)
        {
            Data_Manager.Instance.AddScore(m_BlockNum * 2);
        }
        else
        {
            Data_Manager.Instance.AddScore(m_BlockNum);
        }
    }

    /// <summary>
    /// Game-over payout for this tile: the shake plays without its sound and the score flies to the
    /// top bar. isCannotMoveAnim is cleared first so CannotMove's own guard does not skip it.
    /// </summary>
    public void AddGameOverScore()
    {
        isGameOverSequence = true;
        isCannotMoveAnim = false;
        StartCoroutine("CannotMove");
        StartCoroutine("GameOverScoreAnimation");
    }

    /// <summary>
    /// Holds a slot in workingEffectCount for its whole run, so the manager can tell an effect is
    /// still playing. The payout is twice the number, doubled again for a super cell: 64 pays 128,
    /// a super 64 pays 256. The payout is parked in TempAddScore right away and moved into the real
    /// score only on arrival; List.Remove takes out the first equal value.
    /// </summary>
    IEnumerator GameOverScoreAnimation()
    {
        blockCreat_Manager.workingEffectCount+=1;
        if (isSuperCell)
        {
            Data_Manager.Instance.TempAddScore.Add((int)(m_BlockNum * 2f * 2f));
        }
        else
        {
            Data_Manager.Instance.TempAddScore.Add((int)(m_BlockNum * 2f));
        }
        yield return new WaitForSeconds(0.01f);
        GameObject scoreObj = Instantiate(m_GameOverScore, thisTransform.position, Quaternion.identity);
        SpriteRenderer rend = scoreObj.GetComponent<SpriteRenderer>();
        rend.enabled = true;
        rend.sprite = Sprite_Manager.Instance.Get_Number(m_BlockNum);
        Vector3 DesPosition;
        if(MainSceneScript.mode == GameMode.Classic)
        {
            DesPosition = Data_Manager.Instance.m_TopInfo_Classic.m_ScoreAddZoomLabel.transform.position;
        }else
        {
            DesPosition = Data_Manager.Instance.m_TopInfo_Stage.m_ScoreAddZoomLabel.transform.position;
        }
        // The label is placed for the UI camera, so its position goes from world to screen there,
        // then from screen to world through the game camera, and is flattened to z 0.
        DesPosition = MainSceneScript.Instance.camUI.WorldToScreenPoint(DesPosition);
        DesPosition = MainSceneScript.Instance.camGame.ScreenToWorldPoint(DesPosition);
        DesPosition.z = 0;
       
        Transform scoreTransform = scoreObj.transform;
        // Classic waits until the popup has risen to within 0.2 units of the label in y; Stage
        // waits until it has come down to within 0.2. Each frame, Slerp covers 5% of the remaining
        // distance.
        if (MainSceneScript.mode == GameMode.Classic)
        {
            while (scoreTransform.position.y <= DesPosition.y - 0.2f)
            {
                scoreTransform.position = Vector3.Slerp(scoreTransform.position, DesPosition, 0.05f);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while (scoreTransform.position.y >= DesPosition.y + 0.2f)
            {
                scoreTransform.position = Vector3.Slerp(scoreTransform.position, DesPosition, 0.05f);
                yield return new WaitForEndOfFrame();
            }
        }

        if (isSuperCell)
        {
            int payout = (int)(m_BlockNum * 2f * 2f);
            Data_Manager.Instance.AddScore(payout);
            Data_Manager.Instance.TempAddScore.Remove(payout);
        }
        else
        {
            int payout = (int)(m_BlockNum * 2f);
            Data_Manager.Instance.AddScore((int)(m_BlockNum * 2f));
            Data_Manager.Instance.TempAddScore.Remove(payout);
        }
        Destroy(scoreObj);
        StopAnim(BLOCK_ANIMATION.NONE);
        // After a one-second pause the tile switches to its static sprites and smiles, then
        // releases its effect slot.
        yield return new WaitForSeconds(1);
        ChangeEmotionState(EMOTION_STATE.STATIC);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Smile(m_BlockNum);
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Smile(m_BlockNum);
        blockCreat_Manager.workingEffectCount--;
        isGameOverSequence = false;
    }
    /// <summary>
    /// Editor context-menu hook that runs UpgradeBlock, doubling the tile once.
    /// </summary>
    [ContextMenu("UpgradeBlock")]
    public void SetBlock()
    {
        UpgradeBlock();
    }

    /// <summary>
    /// Doubles the number and refreshes everything that depends on it. StopAnimation runs first, so
    /// the beat and face coroutines stop drawing the old number's sprites. Non-Normal tiles return
    /// right after the overlay update, so they get no sprite, record, mission or achievement
    /// updates.
    /// </summary>
    public void UpgradeBlock(bool reportMission = true)
    {
        StopAnimation();
        m_BlockNum *= 2;
        m_BlockNumText.text = String.Empty + m_BlockNum;
        UpdateCellType();
        if (cellType != BlockType.Normal) return;

        // The Data_Manager flags are raised when a tile reaches 256 or 1024; nothing here lowers
        // them.
        if(m_BlockNum == 256)
        {
            Data_Manager.Instance.isExistHighNum256 = true;
        }
        else if(m_BlockNum == 1024)
        {
            Data_Manager.Instance.isExistHighNum1024 = true;
        }

        
        SetupSprite();//숫자에 따른 이미지 출력 함수>

        // A tile that matches the current record rewrites it with the same value.
        if (Data_Manager.Instance.m_currentHighestNum <= m_BlockNum && cellType == BlockType.Normal)
        {
            Data_Manager.Instance.m_currentHighestNum = m_BlockNum;
        }

        // Passing false upgrades the tile without reporting the new value to the mission manager.
        if (reportMission)
        {
            Data_Manager.Instance.m_Mission_Manager.ReportMission(m_BlockNum, 0);
        }


        // Super-cell achievements are reported only for a signed-in player in Classic mode, one
        // per number from 2 to 4096.
        if (Social.localUser.authenticated && MainSceneScript.mode == GameMode.Classic)
        {
            if (isSuperCell)
            {
                if (m_BlockNum == 2)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_2);
                }
                else if (m_BlockNum == 4)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_4);
                }
                else if (m_BlockNum == 8)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_8);
                }
                else if (m_BlockNum == 16)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_16);
                }
                else if (m_BlockNum == 32)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_32);
                }
                else if (m_BlockNum == 64)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_64);
                }
                else if (m_BlockNum == 128)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_128);
                }
                else if (m_BlockNum == 256)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_256);
                }
                else if (m_BlockNum == 512)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_512);
                }
                else if (m_BlockNum == 1024)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_1024);
                }
                else if (m_BlockNum == 2048)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_2048);
                }
                else if (m_BlockNum == 4096)
                {
                    Native_Manager.Instance.ReportAchievement(ACHIEVEMENT.SuperCell_4096);
                }
            }
        }
    }

    /// <summary>
    /// Picks face and body sprites from Sprite_Manager by number: 2, 4, … 4096 map to indices 0 to
    /// 11, so 64 uses index 5. 10000 and 10002 take indices 12 and 13, the same ones Wood and Stone
    /// force below. Eye and mouth sprites then follow the game-over state.
    /// MoveEmotionAndCheckSuperCell then positions the parts and registers a beat sound, so each
    /// call adds one BeatSoundAdd for this number.
    /// </summary>
    public void SetupSprite()
    {
        switch (m_BlockNum)
        {
            case 2:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[0];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[0];
                break;
            case 4:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[1];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[1];
                break;
            case 8:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[2];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[2];
                break;
            case 16:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[3];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[3];
                break;
            case 32:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[4];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[4];
                break;
            case 64:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[5];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[5];
                break;
            case 128:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[6];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[6];
                break;
            case 256:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[7];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[7];
                break;
            case 512:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[8];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[8];
                break;
            case 1024:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[9];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[9];
                break;
            case 2048:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[10];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[10];
                break;
            case 4096:
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[11];
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[11];
                break;
            default:
                if(m_BlockNum == 10002)
                {
                    m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[13];
                    m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[13];
                }
                else if(m_BlockNum == 10000)
                {
                    m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[12];
                    m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[12];
                }
                break;
        }
        if (cellType == BlockType.Wood)
        {
            m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[12];
            m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[12];
        }
        
        if(cellType == BlockType.Stone)
        {
            m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Face[13];
            m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Body[13];
        }
        
        if (Data_Manager.Instance.isGameOver)
        {
            MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Smile(m_BlockNum);
            EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Smile(m_BlockNum);
        }
        else
        {
            MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);
            EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
        }

        EyeSprite_Animation.sprite = Sprite_Manager.Instance.Get_Eye_Surprise(m_BlockNum);
        MouthSprite_Animation.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        MoveEmotionAndCheckSuperCell(true);
    }

    /// <summary>
    /// Looks up per-number placement data by returnArrayNum, so an unmapped number falls back to
    /// entry 0, the layout for 2. In Classic mode before game over, a Normal tile whose number is
    /// marked super in Data_Manager switches to hidden sprites and gets isSuperCell. This method
    /// only sets that flag and does not clear it.
    /// </summary>
    private void MoveEmotionAndCheckSuperCell(bool AddBeatSound)
    {
        Vector3 newFacePos = Vector3.zero;
        Vector3 newEyePos = Vector3.zero;
        Vector3 newMouthPos = Vector3.zero;
        Vector3 newBodyPos = Vector3.zero;

        Pos_Corrention data = Data_Manager.Instance.m_Emotion_Corrention_List[returnArrayNum(m_BlockNum)];
        newFacePos = data.FacePos;
        newEyePos = data.EyePos;
        newMouthPos = data.MouthPos;
        newBodyPos = data.BodyPos;

        m_BlockNumText.transform.localPosition = data.NumPos;
        m_BlockNumText.transform.localScale = data.NumSize;
        m_BlockNumText.color = data.color;

        FaceSprite.transform.localPosition = newFacePos;
        EyeSprite.transform.localPosition = newEyePos;
        MouthSprite.transform.localPosition = newMouthPos;
        BodySprite.transform.localPosition = newBodyPos;

        if (AddBeatSound)
        {
            Data_Manager.Instance.BeatSoundAdd(m_BlockNum);
        }

        if(cellType == BlockType.Normal)
        {
            if (!Data_Manager.Instance.isGameOver && Data_Manager.Instance.isSuperCell[returnArrayNum(m_BlockNum)] && MainSceneScript.mode == GameMode.Classic)
            {
                isSuperCell = true;
                m_Face_SpriteRenderer.sprite = Sprite_Manager.Instance.Get_Face_Hidden(m_BlockNum);
                m_Body_SpriteRenderer.sprite = Sprite_Manager.Instance.Get_Body_Hidden(m_BlockNum);
            }
        }
    }

    /// <summary>
    /// Stops the running face coroutines, undoes the idle face drift if it was active, then starts
    /// the requested state. MOVE and COMBINE start nothing here; the merge visuals come from
    /// CombineAnimation. For CANNOT_MOVE the guard flag is cleared so the restarted CannotMove is
    /// not skipped.
    /// </summary>
    public void SetAnimation(BLOCK_ANIMATION animation)
    {
        StopAnim();
        if(isIdleAnim)
        {
            StopCoroutine("IdleFaceAnimCoroutine");
            isIdleAnim = false;
            m_Face_SpriteRenderer.transform.localPosition = OriginFacePos;
        }


        switch (animation)
        {
            case BLOCK_ANIMATION.IDLE:
                idleAnim();
                break;
            case BLOCK_ANIMATION.MOVE:
                break;
            case BLOCK_ANIMATION.CANNOT_MOVE:
                StopCoroutine("CannotMove");
                isCannotMoveAnim = false;
                StartCoroutine("CannotMove");
                break;
            case BLOCK_ANIMATION.COMBINE:
                break;
        }
    }

    
    /// <summary>
    /// Blink loop: eyes shut for 0.3 to 0.5 seconds, then open for 8 or 9 seconds, because the
    /// integer overload of Random.Range excludes 10. It first waits out any combine reaction, then
    /// runs until stopped by name.
    /// </summary>
    IEnumerator Idle_Normal()
    {
        isIdleNormal = true;
        while(isCombineAnim)
        {
            yield return new WaitForEndOfFrame();
        }
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);
        while (true)
        {
            float randTime = UnityEngine.Random.Range(0.3f, 0.5f);
            EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Close(m_BlockNum);
            yield return new WaitForSeconds(randTime);

            EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
            float randTime2 = UnityEngine.Random.Range(8, 10);
            yield return new WaitForSeconds(randTime2);
        }
    }



    /// <summary>
    /// Leader version of the blink loop, with smiling eyes and mouth. Before each step it pauses
    /// while CannotMove owns the face.
    /// </summary>
    IEnumerator Idle_Leader()
    {
        while (isCombineAnim)
        {
            yield return new WaitForEndOfFrame();
        }
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Smile(m_BlockNum);
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Smile(m_BlockNum);
        while (true)
        {
            while (isAnotherAnimating)
            {
                yield return new WaitForEndOfFrame();
            }
            float randTime = UnityEngine.Random.Range(0.3f, 0.5f);
            EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Close(m_BlockNum);
            yield return new WaitForSeconds(randTime);

            while (isAnotherAnimating)
            {
                yield return new WaitForEndOfFrame();
            }
            EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Smile(m_BlockNum);
            float randTime2 = UnityEngine.Random.Range(8, 10);
            yield return new WaitForSeconds(randTime2);

            while (isAnotherAnimating)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Static smile. ChangeEmotionState(STATIC) runs first so the static eye and mouth sprites draw
    /// above the animated ones.
    /// </summary>
    public void SetEmotionSmile()
    {
        ChangeEmotionState(EMOTION_STATE.STATIC);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Smile(m_BlockNum);
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Smile(m_BlockNum);
    }

    /// <summary>
    /// Static surprised face, using the same sorting switch as the smile.
    /// </summary>
    public void SetEmotionSurprise()
    {
        ChangeEmotionState(EMOTION_STATE.STATIC);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Surprise(m_BlockNum);
    }
    


    /// <summary>
    /// Shake plus a surprised mouth flicker when the tile cannot move. The mouth goes surprise,
    /// normal, surprise, normal, each step lasting 0.3 to 0.5 seconds, about 0.9 to 1.5 seconds in
    /// all. The not-move sound plays only for the high-number tile and not during game over.
    /// </summary>
    IEnumerator CannotMove()
    {
        if (isCannotMoveAnim) yield break;

        while (isCombineAnim)
        {
            yield return new WaitForEndOfFrame();
        }

        if(isHighNum && !isGameOverSequence)
        {
            PlayNotMoveSFX();
        }

        isCannotMoveAnim = true;
        StartCoroutine("CannotMoveAnimation");
        // StopAnim with CANNOT_MOVE keeps the idle loops and CannotMove alive; the default would
        // stop this very coroutine by name. StopAnim also clears isAnotherAnimating, so the flag
        // is raised after the call.
        StopAnim(BLOCK_ANIMATION.CANNOT_MOVE);
        isAnotherAnimating = true;
        ChangeEmotionState(EMOTION_STATE.STATIC);

        
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);

        float randTime1 = UnityEngine.Random.Range(0.3f, 0.5f);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        yield return new WaitForSeconds(randTime1);

        float randTime2 = UnityEngine.Random.Range(0.3f, 0.5f);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);
        yield return new WaitForSeconds(randTime2);

        float randTime3 = UnityEngine.Random.Range(0.3f, 0.5f);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        yield return new WaitForSeconds(randTime3);

        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);

        isAnotherAnimating = false;
        ChangeEmotionState(EMOTION_STATE.ANIMATION);

        // Hands the face back to the idle loop and lowers the guard last, so a new CannotMove can
        // start only after this one has finished.
        idleAnim();

        isCannotMoveAnim = false;
    }

    /// <summary>
    /// Quick horizontal shake in local space: -0.1, +0.2, -0.2, +0.2, with 0.02 seconds between
    /// steps. That ends 0.1 right of the start, so the saved position is restored rather than
    /// stepped back.
    /// </summary>
    IEnumerator CannotMoveAnimation()
    {
        if(isCannotMoveVibration) yield break;

        isCannotMoveVibration = true;
        OriginPosCannotMove = thisTransform.localPosition;
        float moveDistance = 0.1f;
        
        if (thisTransform == null)
        {
            thisTransform = transform;
        }

        TempVector.x = thisTransform.localPosition.x - moveDistance;
        TempVector.y = thisTransform.localPosition.y;
        TempVector.z = thisTransform.localPosition.z;
        thisTransform.localPosition = TempVector;
        yield return new WaitForSeconds(0.02f);

        TempVector.x = thisTransform.localPosition.x + moveDistance * 2;
        TempVector.y = thisTransform.localPosition.y;
        TempVector.z = thisTransform.localPosition.z;
        thisTransform.localPosition = TempVector;
        yield return new WaitForSeconds(0.02f);

        TempVector.x = thisTransform.localPosition.x - moveDistance * 2;
        TempVector.y = thisTransform.localPosition.y;
        TempVector.z = thisTransform.localPosition.z;
        thisTransform.localPosition = TempVector;
        yield return new WaitForSeconds(0.02f);

        TempVector.x = thisTransform.localPosition.x + moveDistance * 2;
        TempVector.y = thisTransform.localPosition.y;
        TempVector.z = thisTransform.localPosition.z;
        thisTransform.localPosition = TempVector;
        yield return new WaitForSeconds(0.02f);

        thisTransform.localPosition = OriginPosCannotMove;
       

        isCannotMoveVibration = false;
    }

    /// <summary>
    /// Chooses the merge reaction. If the new number exceeds the manager's lastHighNumber, the
    /// leader version plays with its own effect, animator trigger and optional sound; otherwise the
    /// ordinary merge plays. isCombineAnim stays set until the chosen coroutine ends.
    /// </summary>
    private void combineAnim(bool sfxEffect = false)
    {
        isCombineAnim = true;
        if (blockCreat_Manager.lastHighNumber < m_BlockNum) 
        {
            StartCoroutine("Combine_Leader");
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.HIGHNUMBG, thisTransform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot, true);
            rootAnimator.SetTrigger("highnum");

            if (sfxEffect) PlayLeaderSFX();

            
        }
        else
        {
            Data_Manager.Instance.m_Particle_Manager.PlayEffect(PARTICLEEFFECT.MERGE, thisTransform.position, Quaternion.identity, BlockCreate_Manager.m_EffectRoot, true);
            rootAnimator.SetTrigger("merge");
            StartCoroutine("Combine_Normal");
        }
    }

    /// <summary>
    /// Starts the leader or the normal blink loop depending on isHighNum, or nothing while a beat
    /// animation runs.
    /// </summary>
    private void idleAnim()
    {
        if (isBeatAnimation) return;

        if (isHighNum)
        {
            StartCoroutine("Idle_Leader");
        }
        else
        {
            StartCoroutine("Idle_Normal");
        }
    }

    /// <summary>
    /// Surprised face for 0.5 to 0.8 seconds, then the normal face. idleAnim is called before
    /// isCombineAnim clears, so the new idle loop sees the flag still set on its first check and
    /// waits one frame before starting.
    /// </summary>
    IEnumerator Combine_Normal()
    {
        float randTIme1 = UnityEngine.Random.Range(0.5f, 0.8f);
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Surprise(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        yield return new WaitForSeconds(randTIme1);

        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);


        idleAnim();
        isCombineAnim = false;

    }

    /// <summary>
    /// Smiling eyes while the mouth flicks surprise, normal, surprise, each for 0.3 to 0.5 seconds,
    /// then back to normal and idle.
    /// </summary>
    IEnumerator Combine_Leader()
    {
        float randTIme1 = UnityEngine.Random.Range(0.3f, 0.5f);
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Smile(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        yield return new WaitForSeconds(randTIme1);

        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);
        float randTIme2 = UnityEngine.Random.Range(0.3f, 0.5f);
        yield return new WaitForSeconds(randTIme2);

        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        float randTIme3 = UnityEngine.Random.Range(0.3f, 0.5f);
        yield return new WaitForSeconds(randTIme3);

        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);

        idleAnim();
        isCombineAnim = false;
    }

    /// <summary>
    /// Longer flicker with five waits of 0.3 to 0.5 seconds, about 1.5 to 2.5 seconds in all,
    /// before returning to idle.
    /// </summary>
    IEnumerator Combine_SecondLeader()
    {
        float randTIme1 = UnityEngine.Random.Range(0.3f, 0.5f);
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Surprise(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        yield return new WaitForSeconds(randTIme1);

        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);

        float randTIme2 = UnityEngine.Random.Range(0.3f, 0.5f);
        yield return new WaitForSeconds(randTIme2);

        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        float randTIme3 = UnityEngine.Random.Range(0.3f, 0.5f);
        yield return new WaitForSeconds(randTIme3);

        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);
        float randTIme4 = UnityEngine.Random.Range(0.3f, 0.5f);
        yield return new WaitForSeconds(randTIme4);

        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        float randTIme5 = UnityEngine.Random.Range(0.3f, 0.5f);
        yield return new WaitForSeconds(randTIme5);

        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);

        idleAnim();
        isCombineAnim = false;
    }

    /// <summary>
    /// Heart eyes for 0.5 to 0.8 seconds, then normal and idle.
    /// </summary>
    IEnumerator Combine_Multiple()
    {
        float randTIme1 = UnityEngine.Random.Range(0.5f, 0.8f);
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Heart(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);
        yield return new WaitForSeconds(randTIme1);

        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);

        idleAnim();
        isCombineAnim = false;
    }

    /// <summary>
    /// Resets the eyes and mouth to normal, stops face coroutines by name and clears the two
    /// coordination flags. StopCoroutine with a string reaches only coroutines started with a
    /// string, which is how this class starts them. With CANNOT_MOVE, the idle loops and CannotMove
    /// itself keep running.
    /// </summary>
    private void StopAnim(BLOCK_ANIMATION except = BLOCK_ANIMATION.NONE)
    {
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Normal(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Normal(m_BlockNum);
        if (except == BLOCK_ANIMATION.CANNOT_MOVE)
        {
            StopCoroutine("Move");
            StopCoroutine("Combine_Normal");
            StopCoroutine("Combine_Leader");
            StopCoroutine("Combine_SecondLeader");
            StopCoroutine("Combine_Multiple");
        }
        else
        {
            StopCoroutine("Idle_Normal");
            StopCoroutine("Idle_Leader");
            StopCoroutine("Move");
            StopCoroutine("CannotMove");
            StopCoroutine("Combine_Normal");
            StopCoroutine("Combine_Leader");
            StopCoroutine("Combine_SecondLeader");
            StopCoroutine("Combine_Multiple");
        }

        isAnotherAnimating = false;
        isCombineAnim = false;
    }

    /// <summary>
    /// Maps a number to its slot in the per-number tables. Powers of two from 2 to 4096 give 0 to
    /// 11 (1024 gives 9), 10000 gives 12 and 10002 gives 13. Anything else, including 0, falls back
    /// to 0 and shares the slot of 2.
    /// </summary>
    private int returnArrayNum(int blockNum)
    {
        int index = 0;
        switch (blockNum)
        {
            case 2:
                index = 0;
                break;
            case 4:
                index = 1;
                break;
            case 8:
                index = 2;
                break;
            case 16:
                index = 3;
                break;
            case 32:
                index = 4;
                break;
            case 64:
                index = 5;
                break;
            case 128:
                index = 6;
                break;
            case 256:
                index = 7;
                break;
            case 512:
                index = 8;
                break;
            case 1024:
                index = 9;
                break;
            case 2048:
                index = 10;
                break;
            case 4096:
                index = 11;
                break;
            case 10000:
                index = 12;
                break;
            case 10002:
                index = 13;
                break;
            default:
                index = 0;
                break;
        }

        return index;
    }

    /// <summary>
    /// Same mapping without the 10000 and 10002 entries, which fall to 0 here.
    /// </summary>
    private int returnBlockNum(int blockNum)
    {
        int index = 0;
        switch (blockNum)
        {
            case 2:
                index = 0;
                break;
            case 4:
                index = 1;
                break;
            case 8:
                index = 2;
                break;
            case 16:
                index = 3;
                break;
            case 32:
                index = 4;
                break;
            case 64:
                index = 5;
                break;
            case 128:
                index = 6;
                break;
            case 256:
                index = 7;
                break;
            case 512:
                index = 8;
                break;
            case 1024:
                index = 9;
                break;
            case 2048:
                index = 10;
                break;
            case 4096:
                index = 11;
                break;
            default:
                index = 0;
                break;
        }

        return index;
    }

    /// <summary>
    /// Plays the leader sound for the tile's number and passes the rank flags in a fixed order:
    /// isHighNum, isMultipleCombine, isSecondHighNum. Numbers outside 2 to 4096 play nothing.
    /// </summary>
    private void PlayLeaderSFX()
    {
        bool[] flags = new bool[3];
        flags[0] = isHighNum;
        flags[1] = isMultipleCombine;
        flags[2] = isSecondHighNum;

        switch (m_BlockNum)
        {
            case 2:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_2, flags);
                break;
            case 4:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_4, flags);
                break;
            case 8:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_8, flags);
                break;
            case 16:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_16, flags);
                break;
            case 32:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_32, flags);
                break;
            case 64:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_64, flags);
                break;
            case 128:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_128, flags);
                break;
            case 256:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_256, flags);
                break;
            case 512:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_512, flags);
                break;
            case 1024:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_1024, flags);
                break;
            case 2048:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_2048, flags);
                break;
            case 4096:
                Data_Manager.Instance.Play_SFX(SFX.LEADER_4096, flags);
                break;
        }
    }

    /// <summary>
    /// Plays the not-move sound for the tile's number; numbers outside 2 to 4096 stay silent.
    /// </summary>
    private void PlayNotMoveSFX()
    {
        switch (m_BlockNum)
        {
            case 2:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_2, null);
                break;
            case 4:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_4, null);
                break;
            case 8:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_8, null);
                break;
            case 16:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_16, null);
                break;
            case 32:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_32, null);
                break;
            case 64:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_64, null);
                break;
            case 128:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_128, null);
                break;
            case 256:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_256, null);
                break;
            case 512:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_512, null);
                break;
            case 1024:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_1024, null);
                break;
            case 2048:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_2048, null);
                break;
            case 4096:
                Data_Manager.Instance.Play_SFX(SFX.NOTMOVE_4096, null);
                break;
        }
    }

    /// <summary>
    /// Enters beat animation. isBeatAnimation is set for every tile type, which blocks idleAnim.
    /// Only a Normal tile refreshes isSuperCell from Data_Manager, in any mode, and hands its face
    /// to AnimScript.
    /// </summary>
    public void StartAnimation(SOUND_SET soundSet)
    {
        isBeatAnimation = true;
        if(cellType == BlockType.Normal)
        {
            isSuperCell = Data_Manager.Instance.isSuperCell[returnArrayNum(m_BlockNum)];
            ChangeEmotionState(EMOTION_STATE.ANIMATION);
            AnimScript.AnimationStart(m_BlockNum, isSuperCell, soundSet);
        }
    }

    /// <summary>
    /// Leaves beat animation: stops the face coroutines and the idle drift, brings the static
    /// sprites to the front and stops AnimScript. UpgradeBlock calls this before each doubling.
    /// </summary>
    public void StopAnimation()
    {
        StopAnim();

        StopCoroutine("IdleFaceAnimCoroutine");

        isBeatAnimation = false;
        ChangeEmotionState(EMOTION_STATE.STATIC);
        AnimScript.AnimationStop();
    }

    /// <summary>
    /// Switches which eye and mouth set is on top by swapping sorting orders 15 and -9. ANIMATION
    /// also copies the static positions onto the animator parents, with the fixed mouth offset for
    /// 256, and raises the animated mouth of a 32 tile to 16.
    /// </summary>
    public void ChangeEmotionState(EMOTION_STATE state)
    {
        if(state == EMOTION_STATE.ANIMATION)
        {
            //입과 눈 애니 부드럽게 돌기 위한 위치
            if (m_BlockNum != 256)
            {
                AnimScript.m_EyeAnimator.transform.parent.transform.localPosition = EyeSprite.transform.localPosition;
                AnimScript.m_MouthAnimator.transform.parent.transform.localPosition = MouthSprite.transform.localPosition;
            }
            else
            {
                AnimScript.m_EyeAnimator.transform.parent.transform.localPosition = EyeSprite.transform.localPosition;
                AnimScript.m_MouthAnimator.transform.parent.transform.localPosition = new Vector3(-0.016f, 0.003f, 0);
            }

            EyeSprite_Animation.sortingOrder = 15;
            MouthSprite_Animation.sortingOrder = 15;

            EyeSprite.sortingOrder = -9;
            MouthSprite.sortingOrder = -9;

            if(m_BlockNum == 32)
            {
                MouthSprite_Animation.sortingOrder = 16;
            }
        }
        else if(state == EMOTION_STATE.STATIC)
        {
            EyeSprite_Animation.sortingOrder = -9;
            MouthSprite_Animation.sortingOrder = -9;

            EyeSprite.sortingOrder = 15;
            MouthSprite.sortingOrder = 15;
        }
    }

    /// <summary>
    /// Shows the fuse value and picks the overlay's animator trigger. A count of 0 hides the
    /// overlay, 1 to 5 fires warnning, and above 5 fires normal. A negative count also takes the
    /// warnning branch, since it is at most 5.
    /// </summary>
    public void UpdateTimeBomb()
    {
        timeBombCountTxt.text = timeBombCount.ToString();
        if(timeBombCount == 0)
        {
            attr1TypeObject[(int)CellType1.TimeBomb - 1].SetActive(false);
        }
        else
        {
            if (timeBombCount <= 5)
            {
                if(!attr1TypeObject[(int)CellType1.TimeBomb - 1].activeInHierarchy)
                {
                    attr1TypeObject[(int)CellType1.TimeBomb - 1].SetActive(true);
                    
                }
                attr1TypeObject[(int)CellType1.TimeBomb - 1].GetComponent<Animator>().SetTrigger("warnning");
            }
            else
            {
                if (!attr1TypeObject[(int)CellType1.TimeBomb - 1].activeInHierarchy)
                {
                    attr1TypeObject[(int)CellType1.TimeBomb - 1].SetActive(true);
                }
                attr1TypeObject[(int)CellType1.TimeBomb - 1].GetComponent<Animator>().SetTrigger("normal");
            }
        }
    }

    /// <summary>
    /// Keeps the beat music in step when the object is destroyed outright rather than despawned.
    /// </summary>
    private void OnDestroy()
    {
        CheckDeleteMusic();
    }
    private void _Update()
    {
        Debug.Log(yOffset);
    }

    /// <summary>
    /// Stops the beat track for this tile's number once nothing needs it. Numbers whose slot is
    /// past 11 (10000 and 10002) have no track and return early. The track stops if Cell_Count for
    /// the slot is 0 or less, or if the scan reaches the last panel without finding another with
    /// the same number in beat animation; finding one breaks out and leaves the track playing.
    /// </summary>
    private void CheckDeleteMusic()
    {
        if (Data_Manager.Instance == null) return;

        int index = returnArrayNum(m_BlockNum);
        if (index > 11) return;

        if (Data_Manager.Instance.Cell_Count != null)
        {
            if (Data_Manager.Instance.Cell_Count[index] <= 0)
            {
                //블럭 없음!
                Data_Manager.Instance.m_Sound_Manager.StopBeatSound(index);
            }
        }

        List<Panel_Script> panelList = Data_Manager.Instance.m_BlockCreate_Manager.m_Panel_List;
        for (int i = 0; i < panelList.Count; i++)
        {
            if (panelList[i].m_BlockNum == m_BlockNum && panelList[i].isBeatAnimation)
            {
                break;
            }

            if(i == panelList.Count - 1)
            {
                Data_Manager.Instance.m_Sound_Manager.StopBeatSound(index);
            }
        }
    }

    /// <summary>
    /// Plays the merge reaction once per merge. The image is reset to unit scale at its anchor
    /// first, so an interrupted earlier reaction does not compound. The top two ranked tiles jump;
    /// the others zoom.
    /// </summary>
    public void CombineAnimation(bool sfxEffect = false)
    {
        if(!JustCombine)
        {
            return;
        }
        JustCombine = false;
        if (isHighNum || isSecondHighNum)
        {
            m_Image.localPosition = Vector3.zero;
            m_Image.localScale = new Vector3(1, 1, 1);
            combineAnim(sfxEffect);
            StartCoroutine("JumpAnimation");
        }
        else
        {
            m_Image.localPosition = Vector3.zero;
            m_Image.localScale = new Vector3(1, 1, 1);
            combineAnim(sfxEffect);
            StartCoroutine("ZoomAnimation");
        }
    }

    /// <summary>
    /// Raises the image 0.05 per frame until it passes yOffset above its start (about four frames
    /// for 0.15), then lowers it at the same rate and snaps it to the exact start height.
    /// </summary>
    IEnumerator JumpAnimation()
    {
        float speed = 0.05f;
        float OriginPosY = m_Image.localPosition.y;
        while(m_Image.localPosition.y <= OriginPosY + yOffset)
        {
            m_Image.localPosition = new Vector3(m_Image.localPosition.x, m_Image.localPosition.y + speed, m_Image.localPosition.z);
            yield return new WaitForEndOfFrame();
        }

        while (m_Image.localPosition.y > OriginPosY)
        {
            m_Image.localPosition = new Vector3(m_Image.localPosition.x, m_Image.localPosition.y - speed, m_Image.localPosition.z);
            yield return new WaitForEndOfFrame();
        }

        m_Image.localPosition = new Vector3(m_Image.localPosition.x, OriginPosY, m_Image.localPosition.z);
    }

    /// <summary>
    /// Grows x and y by 0.1 per frame until x passes 1.3 times its start (about four frames from
    /// 1), then shrinks back. At the end all three axes are set to the start x, so a non-uniform
    /// start scale becomes uniform.
    /// </summary>
    IEnumerator ZoomAnimation()
    {
        float speed = 0.1f;
        float OriginScaleX = m_Image.localScale.x;
        while (m_Image.localScale.x <= OriginScaleX * 1.3f)
        {
            m_Image.localScale = new Vector3(m_Image.localScale.x + speed, m_Image.localScale.y + speed, m_Image.localScale.z);
            yield return new WaitForEndOfFrame();
        }

        while (m_Image.localScale.x > OriginScaleX)
        {
            m_Image.localScale = new Vector3(m_Image.localScale.x - speed, m_Image.localScale.y - speed, m_Image.localScale.z);
            yield return new WaitForEndOfFrame();
        }

        m_Image.localScale = new Vector3(OriginScaleX, OriginScaleX, OriginScaleX);
    }

    /// <summary>
    /// Restarts the face drift; stopping first keeps two copies from running.
    /// </summary>
    public void IdleFaceAnim()
    {
        StopCoroutine("IdleFaceAnimCoroutine");
        StartCoroutine("IdleFaceAnimCoroutine");
    }

    /// <summary>
    /// True for any cellType from Bush_Small to Bush_Large inclusive, so the bush sizes must stay
    /// consecutive in the enum.
    /// </summary>
    public bool isBush
    {
        get
        {
            return (int)cellType >= (int)BlockType.Bush_Small && (int)cellType <= (int)BlockType.Bush_Large;
        }
    }

    /// <summary>
    /// True for any attrType3 from Leaf_One to Leaf_Four inclusive, which relies on the leaf values
    /// being consecutive.
    /// </summary>
    public bool isLeaf
    {
        get
        {
            return (int)attrType3 >= (int)CellType3.Leaf_One && (int)attrType3 <= (int)CellType3.Leaf_Four;
        }
    }

    public bool isVine
    {
        get
        {
            return attrType2 == CellType2.Vine;
        }
    }

    /// <summary>
    /// Saves the face position, then each frame copies the local position of the shared
    /// m_IdleAnim_Transform onto the face, so every tile running this moves in step with that one
    /// transform.
    /// </summary>
    IEnumerator IdleFaceAnimCoroutine()
    {
        OriginFacePos = m_Face_SpriteRenderer.transform.localPosition;
        while (true)
        {
            m_Face_SpriteRenderer.transform.localPosition = Data_Manager.Instance.m_IdleAnim_Transform.localPosition;

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Item-driven deletion: freezes the face animators, drops the beat sound, sets
    /// Data_Manager.isPause and starts the shake-and-smoke sequence, which lifts the pause and
    /// despawns the tile at its end.
    /// </summary>
    public void ItemDeleteBlock()
    {
        StopAnim();

        AnimScript.m_FaceAnimator.enabled = false;
        AnimScript.m_EyeAnimator.enabled = false;
        AnimScript.m_NoseAnimator.enabled = false;
        AnimScript.m_MouthAnimator.enabled = false;
        AnimScript.m_ETCAnimator.enabled = false;

        StopCoroutine("IdleFaceAnimCoroutine");

        Data_Manager.Instance.BeatSoundRemove(m_BlockNum);
        Data_Manager.Instance.isPause = true;
        StartCoroutine("CreateBlackSmoke");
    }

    IEnumerator CreateBlackSmoke()
    {
        // Both the static and the animated eye and mouth sets get surprised sprites, so the face
        // looks surprised whichever set is on top.
        OriginPosCannotMove = thisTransform.localPosition;
        EyeSprite.sprite = Sprite_Manager.Instance.Get_Eye_Surprise(m_BlockNum);
        MouthSprite.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);

        EyeSprite_Animation.sprite = Sprite_Manager.Instance.Get_Eye_Surprise(m_BlockNum);
        MouthSprite_Animation.sprite = Sprite_Manager.Instance.Get_Mouth_Surprise(m_BlockNum);

        float moveDistance = 0.025f;
        float moveTime = 0.04f;
        if (thisTransform == null)
        {
            thisTransform = transform;
        }

        // Sixteen alternating steps of 0.025 around the start, 0.04 seconds each, about 0.64
        // seconds in all. The saved position is then restored. After another 0.1 seconds the pause
        // lifts, black smoke plays and the tile returns to the pool.
        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - moveDistance, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + moveDistance * 2, thisTransform.localPosition.y, thisTransform.localPosition.z);
        yield return new WaitForSeconds(moveTime);

        thisTransform.localPosition = OriginPosCannotMove;

        yield return new WaitForSeconds(0.1f);
        Data_Manager.Instance.isPause = false;
        CreateSmokeEffect(true);
        ObjectPooler.Get(OBJECTPOOL.CHARACTER).Despawn(this.gameObject);
    }
}
