/*
 * Each instance is a reusable slot. SetAniSprite fills it and builds or reuses its quad,
 * SetStartPos places it, and Update then runs every frame to drive the state machine held in
 * Action; Clean frees the slot for the next object. Two statics are shared by every sprite:
 * s_mainPlayer caches the player that enemies and pets chase, and s_touching holds the object that
 * last started an event. Visibility combines four flags in ApplyActive, and UpdateFrame recomputes
 * the quad's UVs whenever the frame, action row, facing or mirroring changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VrJoystick;

/**
 * @brief 地图上的动画角色: one entry of CharactorList, the player, an enemy, an NPC, a chest, a door...
 * SetAniSprite takes a map object (MapSrcObject) and makes its sprite: a quad that faces the camera and
 * shows one frame of the object's sheet (TexturePool, SceneRes/CharactorSprite/ + ReplacePrefabName).
 * The sheet holds FRAME_COUNT frames across and a row per action (ACTION_NAMES); a sprite of four or
 * eight directions has two rows per action, facing the camera and facing away; the other side is the
 * same frames mirrored.
 * Update moves it: the main player walks by the joystick (VrJoy) and the camera follows it, and when it
 * touches an object of an event (door, chest, collection, NPC, enemy) it hands that object to LoadMap
 * (LoadMap.EventObj, LoadMap.GetEvent). An enemy that attacks hunts the player within its search distance
 * along a path (PathFinder) and goes back home when the player gets away; a pet follows the player;
 * a shot flies by ForceMoveMent and hits its target. An object whose Hp falls to 0 plays its death and,
 * where HideSelf is set, is seen no more.
 */
public class AniSprite
{
    /// <summary>
    /// BLOCK_SIZE is both the default quad size and the unit that search distance, attack distance
    /// and wander offsets are multiplied by. REPATH_TIME is how often a chaser searches for a new
    /// path, in seconds.
    /// </summary>
    private const int FRAME_COUNT = 4;
    private const float FRAME_RATE = 8f;
    private const float BLOCK_SIZE = 2f;
    private const float REPATH_TIME = 0.5f;
    /// <summary>
    /// The index in this array is the action's row on the sheet, so the order must match the sheet.
    /// The names must be passed exactly as written here.
    /// </summary>
    private static readonly string[] ACTION_NAMES = { "Idel", "Walk", "Attack", "Die" };

    /**
     * @brief 是否使用中
     */
    public bool live;

    /**
     * @brief 物件类型
     */
    public ObjType Type;

    /**
     * @brief 当前行为
     */
    public ObjAction Action;

    /**
     * @brief 显示的物件
     */
    public GameObject SpriteObject;

    /**
     * @brief 索引名称 (the battle, chest or next map it stands for)
     */
    public string IndexName;

    /**
     * @brief 生命, 0 and below is dead (or taken, for a chest)
     */
    public int Hp;

    /**
     * @brief 强制移动 (a shot's flight, per second at speed 1)
     */
    public Vector3 ForceMoveMent;

    /// <summary>
    /// Shared by all sprites. The first is refreshed by FindMainPlayer. The second stops CheckTouch
    /// from firing the same object again until the player has left it.
    /// </summary>
    private static AniSprite s_mainPlayer;
    private static AniSprite s_touching;

    private ObjAi m_ai;
    private ObjAttackType m_attackType;
    private ObjTarget m_targetType;
    private SpriteDirection m_direction;
    private BlendType m_blend;
    private float m_moveSpeed;
    private float m_aniSpeed;
    private float m_attackDistance;
    private float m_searchDistance;
    private float m_width;
    private float m_height;
    /// <summary>
    /// Both are compared only against 1: HideSelf 1 hides the object after its death animation, and
    /// Mirror 1 flips the whole sheet.
    /// </summary>
    private int m_hideSelf;
    private int m_mirror;
    private string m_textureName;

    private Mesh m_mesh;
    private int m_actionRow;
    private int m_frame;
    private float m_frameTime;
    private bool m_loop;
    private bool m_aniDone;
    private bool m_flip;
    private bool m_back;

    /// <summary>
    /// ApplyActive shows the object only when it is live, m_visible and m_sceneActive are true and
    /// m_vanished is false. Hide/Show and SetActive each change a different flag, so hiding one
    /// object and hiding the scene do not undo each other.
    /// </summary>
    private bool m_visible = true;
    private bool m_sceneActive = true;
    private bool m_vanished;

    /// <summary>
    /// m_startPos is the home an enemy returns to and wanders around. m_path is consumed from the
    /// front. m_repathTime counts down to the next path search, m_forth toggles the back-and-forth
    /// patrol, and m_travelled is a shot's distance flown so far.
    /// </summary>
    private Vector3 m_startPos;
    private List<Vector3> m_path = new List<Vector3>();
    private float m_waitTime;
    private float m_repathTime;
    private bool m_forth;
    private float m_travelled;

    /**
     * @brief 设定角色 (from a map object)
     */
    public void SetAniSprite(MapSrcObject SrcObject)
    {
        live = true;
        Type = SrcObject.Type;
        IndexName = SrcObject.IndexName;
        // Hp starts at 1, so one shot hit (Hp -= 1) kills, and Update treats 0 or below as dead.
        Hp = 1;
        Action = ObjAction.StandAction;
        ForceMoveMent = Vector3.zero;

        m_ai = SrcObject.Ai;
        m_attackType = SrcObject.AttackType;
        m_targetType = SrcObject.TargetType;
        m_direction = SrcObject.Direction;
        m_blend = SrcObject.Blend;
        m_moveSpeed = SrcObject.MoveSpeed;
        m_aniSpeed = SrcObject.AniSpeed;
        m_attackDistance = SrcObject.AttackDistance;
        m_searchDistance = SrcObject.SearchDistance;
        m_hideSelf = SrcObject.HideSelf;
        m_mirror = SrcObject.Mirror;
        m_textureName = SrcObject.ReplacePrefabName;
        // the size the map's own objects of that many pixels have (MapStruct.GenObjMesh)
        m_width = (SrcObject.ObjectXSize > 0 ? SrcObject.ObjectXSize * 0.03f : BLOCK_SIZE) * SrcObject.ZoomSize;
        m_height = (SrcObject.ObjectYSize > 0 ? SrcObject.ObjectYSize * 0.0345f : BLOCK_SIZE) * SrcObject.ZoomSize;

        // Per-use state is reset because the slot may have held another object before.
        m_visible = true;
        m_sceneActive = true;
        m_vanished = false;
        m_flip = false;
        m_back = false;
        m_path.Clear();
        m_waitTime = 0;
        m_repathTime = 0;
        m_forth = true;
        m_travelled = 0;

        // MakeSpriteObject must run first so that m_mesh exists. Setting m_actionRow to -1 makes
        // SetAction apply Idel even when the slot's previous occupant was already idle, because
        // SetAction skips a looping action that is unchanged.
        MakeSpriteObject();
        m_actionRow = -1;
        SetAction("Idel");
        FaceCamera();
        ApplyActive();
    }

    /**
     * @brief 设定起始位置
     */
    public void SetStartPos(Vector3 Pos)
    {
        m_startPos = Pos;
        // Before SetAniSprite there is no object yet, so only the home position is stored.
        if (SpriteObject != null)
        {
            SpriteObject.transform.position = Pos;
        }
    }

    /**
     * @brief 播放动作 ("Idel", "Walk", "Attack", "Die"): the death plays once, the others loop
     */
    public void SetAction(string ActionName)
    {
        int row = Array.IndexOf(ACTION_NAMES, ActionName);
        // An unknown name falls back to row 0, the idle row.
        if (row < 0)
        {
            row = 0;
        }
        bool loop = !ActionName.Equals("Die");
        // Asking for the same looping action again, as Walk is asked every frame, changes nothing,
        // so the animation keeps running instead of restarting at frame 0. A Die request always
        // restarts.
        if (row == m_actionRow && loop && m_loop)
        {
            return;
        }
        m_actionRow = row;
        m_loop = loop;
        m_frame = 0;
        m_frameTime = 0;
        m_aniDone = false;
        UpdateFrame();
    }

    public void Hide()
    {
        m_visible = false;
        ApplyActive();
    }

    public void Show()
    {
        m_visible = true;
        ApplyActive();
    }

    public void SetActive(bool Show)
    {
        m_sceneActive = Show;
        ApplyActive();
    }

    /**
     * @brief 清除角色: the slot is free again; its object is kept, hidden, for the next one
     */
    public void Clean()
    {
        if (SpriteObject != null)
        {
            // The object is deactivated directly rather than through ApplyActive; MakeSpriteObject
            // turns it back on when the slot is reused.
            SpriteObject.SetActive(false);
        }
        // Clearing the statics stops enemies from chasing a freed slot and stops CheckTouch from
        // comparing against one.
        if (s_mainPlayer == this)
        {
            s_mainPlayer = null;
        }
        if (s_touching == this)
        {
            s_touching = null;
        }
        live = false;
        Type = ObjType.StandObject;
        Action = ObjAction.StandAction;
        IndexName = null;
        Hp = 0;
        ForceMoveMent = Vector3.zero;
        m_path.Clear();
    }

    public void Update()
    {
        if (!live || SpriteObject == null)
        {
            return;
        }
        float deltaTime = Time.deltaTime;

        // Death is checked before any movement. Once Hp reaches 0, the object switches to Die,
        // drops its path and only animates from then on. With HideSelf 1 it is hidden when the
        // one-shot animation ends.
        if (Hp <= 0 && Action != ObjAction.DieAction)
        {
            Action = ObjAction.DieAction;
            SetAction("Die");
            m_path.Clear();
        }
        if (Action == ObjAction.DieAction)
        {
            Animate(deltaTime);
            if (m_aniDone && m_hideSelf == 1 && !m_vanished)
            {
                m_vanished = true;
                ApplyActive();
            }
            FaceCamera();
            return;
        }

        // Types not listed here, such as doors, chests, NPCs and other players, only animate and
        // face the camera.
        switch (Type)
        {
            case ObjType.MainPlayer:
                UpdateMainPlayer(deltaTime);
                break;
            case ObjType.EnemyObject:
            case ObjType.BossObject:
            case ObjType.SBossObject:
                UpdateEnemy(deltaTime);
                break;
            case ObjType.PetObject:
                UpdatePet(deltaTime);
                break;
            case ObjType.ShootObject:
                UpdateShoot(deltaTime);
                break;
        }
        // UpdateShoot may Clean the shot, and this ends its frame here.
        if (!live)
        {
            return;
        }
        Animate(deltaTime);
        FaceCamera();
    }

    private MapStruct Map
    {
        get { return MonoSingleton<LoadMap>.ins.MapEditorStruct; }
    }

    private Vector3 Position
    {
        get { return SpriteObject.transform.position; }
        set { SpriteObject.transform.position = value; }
    }

    /**
     * @brief 接触距离: how near the player comes before this object's event starts
     */
    private float Reach
    {
        // At least half a block. For example, AttackDistance 0 gives 1.0 and AttackDistance 2
        // gives 4.0. The value serves as the enemy's attack range and as the range at which the
        // player touches this object, and half of it is a shot's hit radius.
        get { return Mathf.Max(m_attackDistance, 0.5f) * BLOCK_SIZE; }
    }

    private void UpdateMainPlayer(float DeltaTime)
    {
        // Whichever sprite updates as the main player registers itself for the others to find.
        s_mainPlayer = this;
        // The joystick direction is turned into a ground direction as the camera sees it, then
        // scaled by the object's own speed, the map's MoveSpeed and the frame time.
        Vector3 move = ScreenToGround(VrJoy.Dir) * m_moveSpeed * MonoSingleton<LoadMap>.ins.MoveSpeed * DeltaTime;
        // A negligible move or a fully blocked one counts as standing, so the idle animation
        // plays.
        if (move.sqrMagnitude > 0.000001f && Walk(move))
        {
            SetMoving(true);
        }
        else
        {
            SetMoving(false);
        }
        FollowCamera();
        CheckTouch();
    }

    private void UpdateEnemy(float DeltaTime)
    {
        AniSprite player = FindMainPlayer();
        // The distance ignores height. Without a player it is MaxValue, so no range test passes.
        float distance = (player != null) ? FlatDistance(player.Position) : float.MaxValue;
        bool hunts = m_attackType != ObjAttackType.DontAttack && player != null;
        // For example, SearchDistance 3 gives 6 units. The chase starts inside 6 but is only given
        // up beyond 9 (1.5×), so an enemy near the edge does not switch between chasing and
        // returning every frame.
        float searchRange = m_searchDistance * BLOCK_SIZE;

        switch (Action)
        {
            case ObjAction.SerchAction:
                if (!hunts || distance > searchRange * 1.5f)
                {
                    Action = ObjAction.ReturnAction;
                    PathTo(m_startPos);
                }
                else if (distance <= Reach)
                {
                    Action = ObjAction.AttackAction;
                    m_path.Clear();
                    SetAction("Attack");
                }
                else
                {
                    // The path leads to where the player is now. It is refreshed every half
                    // second, or when it runs out, because the player keeps moving.
                    m_repathTime -= DeltaTime;
                    if (m_repathTime <= 0 || m_path.Count == 0)
                    {
                        m_repathTime = REPATH_TIME;
                        PathTo(player.Position);
                    }
                    SetMoving(FollowPath(DeltaTime));
                }
                break;
            case ObjAction.AttackAction:
                // The enemy stands and turns toward the player. Once the player moves out of
                // Reach, the chase resumes with an immediate path search (m_repathTime 0).
                if (!hunts || distance > Reach)
                {
                    Action = ObjAction.SerchAction;
                    m_repathTime = 0;
                }
                else
                {
                    Face(player.Position - Position);
                }
                break;
            case ObjAction.ReturnAction:
                // The enemy heads home along its path, but resumes the chase if the player comes
                // back within search range. Reaching the end of the path makes it stand.
                if (hunts && distance <= searchRange)
                {
                    Action = ObjAction.SerchAction;
                    m_repathTime = 0;
                }
                else if (!FollowPath(DeltaTime))
                {
                    Action = ObjAction.StandAction;
                    SetMoving(false);
                }
                else
                {
                    SetMoving(true);
                }
                break;
            default:
                // Stand and NormalAction (wandering) both land here.
                if (hunts && distance <= searchRange)
                {
                    Action = ObjAction.SerchAction;
                    m_repathTime = 0;
                }
                else
                {
                    Wander(DeltaTime, player);
                }
                break;
        }
    }

    /**
     * @brief 待机时的 AI (ObjAi)
     */
    private void Wander(float DeltaTime, AniSprite Player)
    {
        if (Action == ObjAction.NormalAction)
        {
            // While wandering, the enemy follows its current path. When the path ends, it stands
            // for a random 1 to 3 seconds.
            if (FollowPath(DeltaTime))
            {
                SetMoving(true);
                return;
            }
            Action = ObjAction.StandAction;
            SetMoving(false);
            m_waitTime = UnityEngine.Random.Range(1f, 3f);
            return;
        }
        m_waitTime -= DeltaTime;
        if (m_waitTime > 0)
        {
            return;
        }
        // The next pause is drawn now, so StandRotate turns again every 1 to 3 seconds.
        m_waitTime = UnityEngine.Random.Range(1f, 3f);
        Vector3 goal;
        switch (m_ai)
        {
            case ObjAi.StandRotate:
                if (Player != null)
                {
                    Face(Player.Position - Position);
                }
                else
                {
                    m_flip = !m_flip;
                }
                return;
            case ObjAi.AroundInStart:
                // The goal is within ±2 blocks (±4 units) of home. AroundRadom instead picks
                // within ±3 blocks of the current spot, so it can drift away over time.
                // Runbackandforth alternates between home and 3 blocks along +x.
                goal = m_startPos + new Vector3(UnityEngine.Random.Range(-2f, 2f), 0, UnityEngine.Random.Range(-2f, 2f)) * BLOCK_SIZE;
                break;
            case ObjAi.AroundRadom:
                goal = Position + new Vector3(UnityEngine.Random.Range(-3f, 3f), 0, UnityEngine.Random.Range(-3f, 3f)) * BLOCK_SIZE;
                break;
            case ObjAi.Runbackandforth:
                m_forth = !m_forth;
                goal = m_forth ? m_startPos + new Vector3(3f * BLOCK_SIZE, 0, 0) : m_startPos;
                break;
            default:
                return;
        }
        PathTo(goal);
        // An unreachable or off-map goal leaves the path empty. The object then stays standing and
        // tries again after the next pause.
        if (m_path.Count > 0)
        {
            Action = ObjAction.NormalAction;
        }
    }

    private void UpdatePet(float DeltaTime)
    {
        AniSprite player = FindMainPlayer();
        // The pet stops once it is within 1.5 blocks (3 units) of the player.
        if (player == null || FlatDistance(player.Position) <= BLOCK_SIZE * 1.5f)
        {
            m_path.Clear();
            Action = ObjAction.StandAction;
            SetMoving(false);
            return;
        }
        Action = ObjAction.NormalAction;
        m_repathTime -= DeltaTime;
        if (m_repathTime <= 0 || m_path.Count == 0)
        {
            m_repathTime = REPATH_TIME;
            PathTo(player.Position);
        }
        SetMoving(FollowPath(DeltaTime));
    }

    private void UpdateShoot(float DeltaTime)
    {
        // ForceMoveMent is a per-second direction scaled by MoveSpeed: (1,0,0) at MoveSpeed 5
        // flies 5 units a second.
        Vector3 step = ForceMoveMent * m_moveSpeed * DeltaTime;
        Vector3 next = Position + step;
        m_travelled += step.magnitude;
        // The shot is freed on reaching a Block tile or after flying more than SearchDistance
        // blocks.
        if (Map.GetBlockAttrib(next) == TileAttrib.Block || m_travelled > m_searchDistance * BLOCK_SIZE)
        {
            Clean();
            return;
        }
        Position = next;
        Face(step);
        AniSprite[] list = Singleton<CharactorList>.ins.SpriteList;
        for (int i = 0; i < list.Length; i++)
        {
            AniSprite target = list[i];
            if (target == this || !target.live || target.Hp <= 0 || !IsTarget(target))
            {
                continue;
            }
            // The first target in list order that lies within half of Reach loses 1 Hp, and the
            // shot is freed, so one shot hits at most once.
            if (FlatDistance(target.Position) <= Reach * 0.5f)
            {
                target.Hp -= 1;
                Clean();
                return;
            }
        }
    }

    private bool IsTarget(AniSprite Target)
    {
        switch (m_targetType)
        {
            case ObjTarget.TagMainPlayer:
                return Target.Type == ObjType.MainPlayer;
            case ObjTarget.TagAnyPlayer:
                return Target.Type == ObjType.MainPlayer || Target.Type == ObjType.OtherPlayer;
            case ObjTarget.TagAnyEnemy:
                return Target.Type == ObjType.EnemyObject || Target.Type == ObjType.BossObject || Target.Type == ObjType.SBossObject;
            case ObjTarget.TagTown:
                return Target.Type == ObjType.TownObject;
        }
        return false;
    }

    private static bool IsEventObject(ObjType Type)
    {
        return Type == ObjType.DoorObject || Type == ObjType.ItemObject || Type == ObjType.CollectObject
            || Type == ObjType.NpcObject || Type == ObjType.EnemyObject || Type == ObjType.BossObject
            || Type == ObjType.SBossObject;
    }

    /**
     * @brief 碰触事件: the first object the player comes to starts its event, once each time it is reached
     */
    private void CheckTouch()
    {
        // Only the first event object in list order within its own Reach counts; dead and vanished
        // objects are skipped.
        AniSprite touched = null;
        AniSprite[] list = Singleton<CharactorList>.ins.SpriteList;
        for (int i = 0; i < list.Length; i++)
        {
            AniSprite other = list[i];
            if (other == this || !other.live || other.Hp <= 0 || other.m_vanished || !IsEventObject(other.Type) || other.SpriteObject == null)
            {
                continue;
            }
            if (FlatDistance(other.Position) <= other.Reach)
            {
                touched = other;
                break;
            }
        }
        // Leaving every object clears s_touching, so the same object can fire again on the next
        // approach. While LoadMap.GetEvent is set, a touch is not recorded, so it fires on a later
        // frame once the flag is cleared, if the player is still there.
        if (touched == null)
        {
            s_touching = null;
        }
        else if (touched != s_touching && !LoadMap.GetEvent)
        {
            s_touching = touched;
            LoadMap.EventObj = touched;
            LoadMap.GetEvent = true;
        }
    }

    private static AniSprite FindMainPlayer()
    {
        // The cached player is reused while it is still valid. Otherwise the list is scanned for
        // the first live main player, and null results when there is none.
        if (s_mainPlayer != null && s_mainPlayer.live && s_mainPlayer.Type == ObjType.MainPlayer && s_mainPlayer.SpriteObject != null)
        {
            return s_mainPlayer;
        }
        s_mainPlayer = null;
        AniSprite[] list = Singleton<CharactorList>.ins.SpriteList;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].live && list[i].Type == ObjType.MainPlayer && list[i].SpriteObject != null)
            {
                s_mainPlayer = list[i];
                break;
            }
        }
        return s_mainPlayer;
    }

    /**
     * @brief 移动: a step that would end on a Block tile slides along the other axis, or stops
     */
    private bool Walk(Vector3 Move)
    {
        Vector3 pos = Position;
        // The full move is tried first, then its x part only, then its z part only. For example,
        // moving (1,0,1) toward a wall in +z still moves (1,0,0), sliding along the wall. Only the
        // destination tile is tested.
        Vector3[] tries = { Move, new Vector3(Move.x, 0, 0), new Vector3(0, 0, Move.z) };
        for (int i = 0; i < tries.Length; i++)
        {
            if (tries[i].sqrMagnitude <= 0.000001f)
            {
                continue;
            }
            if (Map.GetBlockAttrib(pos + tries[i]) != TileAttrib.Block)
            {
                Position = pos + tries[i];
                Face(tries[i]);
                return true;
            }
        }
        return false;
    }

    /**
     * @brief 寻路到目标: the block centres of the path (PathFinder), the goal itself when it is in the same block
     */
    private void PathTo(Vector3 Goal)
    {
        // The path is cleared first, so any early return leaves the mover with nothing to follow
        // and FollowPath returns false.
        m_path.Clear();
        MapStruct map = Map;
        if (map.Pather == null)
        {
            return;
        }
        Vector3 pos = Position;
        int from = map.GetBlockID(pos);
        int to = map.GetBlockID(Goal);
        if (from < 0 || to < 0)
        {
            return;
        }
        if (from == to)
        {
            // Waypoints keep the mover's own height, so motion stays in the ground plane.
            m_path.Add(new Vector3(Goal.x, pos.y, Goal.z));
            return;
        }
        List<int> ids = map.Pather.FindPath(from, to);
        for (int i = 0; i < ids.Count; i++)
        {
            Vector2 blockPos = map.GetBlockPos(ids[i]);
            m_path.Add(new Vector3(blockPos.x, pos.y, blockPos.y));
        }
    }

    /**
     * @brief 沿路径移动; false when there is no way left to go
     */
    private bool FollowPath(float DeltaTime)
    {
        // step is this frame's distance budget. Reaching a waypoint spends part of it and carries
        // on toward the next, so fast movers do not stall at each waypoint. For example, with step
        // 0.5 and a waypoint 0.2 away, the mover snaps there and goes 0.3 further.
        float step = m_moveSpeed * DeltaTime;
        while (m_path.Count > 0 && step > 0)
        {
            Vector3 pos = Position;
            Vector3 offset = m_path[0] - pos;
            offset.y = 0;
            float length = offset.magnitude;
            if (length <= step)
            {
                Position = new Vector3(m_path[0].x, pos.y, m_path[0].z);
                m_path.RemoveAt(0);
                step -= length;
                continue;
            }
            Position = pos + offset / length * step;
            Face(offset);
            return true;
        }
        // The result is true while waypoints remain and false once the path is used up or empty;
        // callers use false to switch to standing.
        return m_path.Count > 0;
    }

    private void SetMoving(bool Moving)
    {
        // The attack animation is never replaced by walking or idling.
        if (Action == ObjAction.AttackAction)
        {
            return;
        }
        if (Moving)
        {
            if (Action == ObjAction.StandAction)
            {
                Action = ObjAction.NormalAction;
            }
            SetAction("Walk");
        }
        else
        {
            // Enemies keep their Serch or Return state when they stop, so their state machine is
            // not reset. Only the player and pets drop back to Stand.
            if (Type == ObjType.MainPlayer || Type == ObjType.PetObject)
            {
                Action = ObjAction.StandAction;
            }
            SetAction("Idel");
        }
    }

    private float FlatDistance(Vector3 Other)
    {
        Vector3 pos = Position;
        float dx = Other.x - pos.x;
        float dz = Other.z - pos.z;
        return Mathf.Sqrt(dx * dx + dz * dz);
    }

    /**
     * @brief 摇杆方向 (screen) to a direction on the ground, as the camera sees it
     */
    private static Vector3 ScreenToGround(Vector2 Dir)
    {
        Vector3 right;
        Vector3 forward;
        GroundAxes(out right, out forward);
        return right * Dir.x + forward * Dir.y;
    }

    /// <summary>
    /// The camera's axes are flattened onto the ground, and world axes are used when there is no
    /// camera. When the camera looks straight down, forward has no ground part, so it is derived
    /// from right: Cross((1,0,0), up) gives (0,0,1).
    /// </summary>
    private static void GroundAxes(out Vector3 Right, out Vector3 Forward)
    {
        Camera cam = Camera.main;
        Right = Vector3.right;
        Forward = Vector3.forward;
        if (cam == null)
        {
            return;
        }
        Vector3 r = cam.transform.right;
        Vector3 f = cam.transform.forward;
        r.y = 0;
        f.y = 0;
        if (r.sqrMagnitude > 0.0001f)
        {
            Right = r.normalized;
        }
        if (f.sqrMagnitude > 0.0001f)
        {
            Forward = f.normalized;
        }
        else
        {
            Forward = Vector3.Cross(Right, Vector3.up);
        }
    }

    /**
     * @brief 面向: mirrored when it goes left on the screen; its back shown when it goes away (4 or 8 directions)
     */
    private void Face(Vector3 Move)
    {
        Vector3 right;
        Vector3 forward;
        GroundAxes(out right, out forward);
        float x = Vector3.Dot(Move, right);
        float y = Vector3.Dot(Move, forward);
        // A OneDirection sprite never flips. A negligible sideways part keeps the last facing, so
        // moving straight up or down the screen does not reset it.
        if (m_direction != SpriteDirection.OneDirection && Mathf.Abs(x) > 0.0001f)
        {
            m_flip = x < 0;
        }
        // The back row exists only on 4- and 8-direction sheets. Moving away from the camera
        // (positive forward) shows the back.
        if ((m_direction == SpriteDirection.FourDirection || m_direction == SpriteDirection.EightDirection) && Mathf.Abs(y) > 0.0001f)
        {
            m_back = y > 0;
        }
        UpdateFrame();
    }

    /**
     * @brief 镜头跟随: the camera, at its angle, moves to look at the player
     */
    private void FollowCamera()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        Vector3 camPos = cam.transform.position;
        Vector3 forward = cam.transform.forward;
        Vector3 pos = Position;
        // A camera pointing level or upward never meets the ground, so it is left where it is.
        if (forward.y > -0.0001f)
        {
            return;
        }
        // The camera's view ray reaches the player's height at look. Shifting the camera sideways
        // by the player's offset from look centres the player and keeps the camera's height and
        // angle. For example, a camera 10 above the player with forward.y -0.5 gives distance 20.
        float distance = (camPos.y - pos.y) / -forward.y;
        Vector3 look = camPos + forward * distance;
        cam.transform.position = new Vector3(camPos.x + pos.x - look.x, camPos.y, camPos.z + pos.z - look.z);
    }

    private void FaceCamera()
    {
        Camera cam = Camera.main;
        if (cam != null && SpriteObject != null)
        {
            // Copying the camera's rotation keeps the quad parallel to the screen.
            SpriteObject.transform.rotation = cam.transform.rotation;
        }
    }

    private void Animate(float DeltaTime)
    {
        if (m_aniDone)
        {
            return;
        }
        // This counts time in frames. At AniSpeed 1 a frame lasts 1/8 s. The speed is floored at
        // 0.01 so the animation never freezes. A long delta can advance several frames in one
        // call.
        m_frameTime += DeltaTime * FRAME_RATE * Mathf.Max(m_aniSpeed, 0.01f);
        bool changed = false;
        while (m_frameTime >= 1f)
        {
            m_frameTime -= 1f;
            m_frame++;
            changed = true;
            if (m_frame >= FRAME_COUNT)
            {
                if (m_loop)
                {
                    m_frame = 0;
                }
                else
                {
                    // A one-shot animation holds its last frame and sets m_aniDone, which Update
                    // uses to hide a dead object.
                    m_frame = FRAME_COUNT - 1;
                    m_aniDone = true;
                    break;
                }
            }
        }
        if (changed)
        {
            UpdateFrame();
        }
    }

    private void UpdateFrame()
    {
        if (m_mesh == null)
        {
            return;
        }
        // For example, on a 4-direction sheet there are 8 rows. Walk (row 1) seen from behind is
        // row 3, so v runs from 0.5 to 0.625, and frame 2 spans u 0.5 to 0.75. v is counted from
        // the bottom, hence the 1 - row/rows.
        int sides = (m_direction == SpriteDirection.FourDirection || m_direction == SpriteDirection.EightDirection) ? 2 : 1;
        int rows = ACTION_NAMES.Length * sides;
        int row = m_actionRow * sides + ((sides == 2 && m_back) ? 1 : 0);
        float left = (float)m_frame / FRAME_COUNT;
        float right = (float)(m_frame + 1) / FRAME_COUNT;
        float top = 1f - (float)row / rows;
        float bottom = 1f - (float)(row + 1) / rows;
        // Moving left and the Mirror setting cancel each other: a mirrored sheet moving left is
        // shown unswapped. Swapping left and right u mirrors the frame.
        if (m_flip != (m_mirror == 1))
        {
            float swap = left;
            left = right;
            right = swap;
        }
        // The UV order matches the vertex order built in MakeSpriteObject: bottom-left, top-left,
        // top-right, bottom-right.
        m_mesh.uv = new Vector2[] {
            new Vector2(left, bottom),
            new Vector2(left, top),
            new Vector2(right, top),
            new Vector2(right, bottom)
        };
    }

    private void MakeSpriteObject()
    {
        // The object and its mesh are made once per slot and kept; later uses only refresh the
        // name, size and material.
        if (SpriteObject == null)
        {
            SpriteObject = new GameObject("AniSprite");
            SpriteObject.hideFlags = LoadMap.MAP_GO_HIDE_FLAG;
            MeshFilter filter = SpriteObject.AddComponent<MeshFilter>();
            MeshRenderer render = SpriteObject.AddComponent<MeshRenderer>();
            render.castShadows = false;
            render.receiveShadows = false;
            m_mesh = new Mesh();
            filter.mesh = m_mesh;
        }
        SpriteObject.name = (IndexName != null && IndexName.Length > 0) ? Type + "_" + IndexName : Type.ToString();
        SpriteObject.SetActive(true);

        float halfWidth = m_width * 0.5f;
        // The pivot is at the bottom centre, so the object's position is where its feet touch the
        // ground.
        m_mesh.vertices = new Vector3[] {
            new Vector3(-halfWidth, 0f, 0f),
            new Vector3(-halfWidth, m_height, 0f),
            new Vector3(halfWidth, m_height, 0f),
            new Vector3(halfWidth, 0f, 0f)
        };
        m_mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
        // The UVs stay blank until SetAction calls UpdateFrame.
        m_mesh.uv = new Vector2[4];
        m_mesh.RecalculateBounds();

        Material material;
        switch (m_blend)
        {
            // AlphaBlend and One get the same blend material.
            case BlendType.AlphaBlend:
            case BlendType.One:
                material = Singleton<TexturePool>.ins.SetBlendMat();
                break;
            case BlendType.Mutil2X:
                material = Singleton<TexturePool>.ins.SetSpriteMutilBlend();
                break;
            default:
                material = Singleton<TexturePool>.ins.SetSpriteMat();
                break;
        }
        TextureEnemt texture = (m_textureName != null && m_textureName.Length > 0) ? Singleton<TexturePool>.ins.AddTexture(m_textureName) : null;
        if (material != null)
        {
            material.mainTexture = (texture != null) ? texture.TextureE : null;
            SpriteObject.GetComponent<MeshRenderer>().material = material;
        }
    }

    private void ApplyActive()
    {
        if (SpriteObject == null)
        {
            return;
        }
        bool active = live && m_visible && m_sceneActive && !m_vanished;
        // SetActive is called only when the state actually changes.
        if (SpriteObject.activeSelf != active)
        {
            SpriteObject.SetActive(active);
        }
    }
}
