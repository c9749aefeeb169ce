/*
 * The level, built in code as its scene file would hold it: one small function per kind of object,
 * each setting the serialized fields, tags, layers, events and animator states. Build puts them
 * together; the tests call the functions to build the small scenes they need.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static class Level
{
    /// <summary>
    /// Each mask below has one bit per layer, so GroundMask is 1 &lt;&lt; 3 = 8 and PlayerMask is 1
    /// &lt;&lt; 6 = 64. There is no mask for EnemyLayer.
    /// </summary>
    const int GroundLayer = 3, PlayerLayer = 6, EnemyLayer = 7;
    public static readonly LayerMask GroundMask = 1 << GroundLayer, PlayerMask = 1 << PlayerLayer;

    /// <summary>
    /// Objects are created one after another, and the engine keeps them in creation order and sends
    /// each frame's messages in that order. So the enemy's behaviours get every message before the
    /// player's, and the player's before those of GameManager and Stats.
    /// </summary>
    public static void Build()
    {
        // Spans x -14 to -13 and y -2 to 4, closing the left end of the enemy's ground.
        Box(-13.5f, 1, 1, 6);       // the steep wall
        // Spans x -14 to -3, with its top at y 0.
        Box(-8.5f, -1, 11, 2);      // the enemy's ground, up to the drop
        // A trigger from x -3 to -1 and y -4.5 to -3.5, filling the 2-wide gap between the enemy's
        // ground and the start box, below their tops.
        Killzone(-2, -4, 2);        // the bottom of the drop
        // Spans x -1 to 20, with its top at y 0, level with the enemy's ground across the drop.
        Box(9.5f, -1, 21, 2);       // the start
        // Its trigger spans y 0 to 0.5, resting on the start box.
        Spike(8, 0);
        // Rises from the start box's top at x 16 to y 1.5 at x 20, where the plateau's top begins.
        Ramp(16, -0.05f, 20, 1.5f);
        // Spans x 20 to 38 and y -2 to 1.5.
        Box(29, -0.25f, 18, 3.5f);  // the plateau at the top of the ramp
        // Spans x 38 to 39 and y 1 to 7.
        Box(38.5f, 4, 1, 6);        // the wall at the end
        // Each one-way platform is 2 wide, so these two meet at x 25 and together cover x 23 to 27
        // at y 3.8.
        OneWayPlatform(24, 3.8f);
        OneWayPlatform(26, 3.8f);
        // Its 2-wide body first spans x 29 to 31, 2 past the second one-way platform, and moves
        // between x 30 and 34 at the same height.
        MovingPlatform(30, 34, 3.8f);
        // Its 1 by 1 box has its bottom at y 0, on the enemy's ground.
        Enemy(-8, 0.5f);
        // Its 2-tall capsule has its bottom at y 0, on the start box between the drop and the
        // spike.
        Player(2, 1);
        GameManager();
        Stats();
    }

    // A ground box centred at (x, y).
    public static BoxCollider2D Box(float x, float y, float width, float height)
    {
        return Collider(Make("Ground", x, y, GroundLayer), width, height);
    }

    // A turned box whose top edge runs from (x1, y1) to (x2, y2).
    public static BoxCollider2D Ramp(float x1, float y1, float x2, float y2)
    {
        float dx = x2 - x1, dy = y2 - y1, length = MathF.Sqrt(dx * dx + dy * dy);
        // The centre is moved off the edge's midpoint by half the 0.4 thickness along the unit
        // normal (dy, -dx) / length. That normal points below the edge when x1 < x2, so the box's
        // top edge lies on the given line. For the level's ramp from (16, -0.05) to (20, 1.5): dx
        // is 4, dy is 1.55, length is about 4.29, the centre is about (18.07, 0.54) and the angle
        // is about 21.2 degrees.
        GameObject go = Make("Ramp", (x1 + x2) / 2 + dy / length * 0.2f, (y1 + y2) / 2 - dx / length * 0.2f, GroundLayer);
        go.transform.eulerAngles = new Vector3(0, 0, MathF.Atan2(dy, dx) * 180 / MathF.PI);
        // The box is as long as the edge and 0.4 thick; its slope comes from the eulerAngles set
        // above.
        return Collider(go, length, 0.4f);
    }

    /// <summary>
    /// Builds the player's physics, sprite, animator and scripts, and wires the controller's land
    /// and fall events and the four trigger parts to PlayerMovement and PlayerInteraction. It then
    /// hands each component to the Player script's fields.
    /// </summary>
    public static Player Player(float x, float y)
    {
        GameObject go = Make("Player", x, y, PlayerLayer);
        go.tag = "Player";
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        CapsuleCollider2D capsule = go.AddComponent<CapsuleCollider2D>();
        // The capsule is 0.8 wide and 2 tall around the player's origin, so its bottom is at local
        // y -1 and its sides at x -0.4 and 0.4. The ground check child and the trigger parts below
        // are placed against these edges.
        capsule.size = new Vector2(0.8f, 2);
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        Animator animator = go.AddComponent<Animator>();
        // Fields go in as name and value pairs. The GroundCheck child at local y -0.95 sits just
        // inside the capsule's bottom, and the two physics materials differ only in friction, the
        // second having friction 1.
        CharacterController2D controller = Add<CharacterController2D>(go, "m_JumpForce", 6f, "m_AirControl", true, "m_WhatIsGround", GroundMask,
            "m_GroundCheck", Make("GroundCheck", 0, -0.95f, PlayerLayer, go).transform, "slopeCheckDistance", 1f, "maxSlopeAngle", 45f,
            "noFriction", new PhysicsMaterial2D { name = "noFriction" }, "fullFriction", new PhysicsMaterial2D { name = "fullFriction", friction = 1 });
        PlayerMovement movement = Add<PlayerMovement>(go, "jumpTime", 0.2f, "controller", controller, "animator", animator);
        // Each event is replaced by a new one here, so the single listener added next is its only
        // one.
        controller.OnLandEvent = new UnityEvent();
        controller.OnLandEvent.AddListener(movement.Landing);
        controller.OnFallEvent = new UnityEvent();
        controller.OnFallEvent.AddListener(movement.Falling);
        PlayerInteraction interaction = go.AddComponent<PlayerInteraction>();
        // Three hearts, at x 0, 1 and 2; the sprite renderer above is passed as sr.
        PlayerHealth health = Add<PlayerHealth>(go, "hearts", new[] { Heart(0), Heart(1), Heart(2) }, "invincibleTime", 2f, "sr", sprite, "flashTime", 0.1f);
        // Each part is a 0.2-thick trigger straddling one edge of the capsule: Feet spans y -1.1
        // to -0.9, Head y 0.9 to 1.1, Left x -0.55 to -0.35, and Right mirrors Left.
        Part(go, "Feet", 0, -1, 0.6f, 0.2f, interaction.OnFeetEnter, interaction.OnFeetExit);
        Part(go, "Head", 0, 1, 0.6f, 0.2f, interaction.OnHeadEnter, interaction.OnHeadExit);
        Part(go, "Left", -0.45f, 0, 0.2f, 1.4f, interaction.OnLeftEnter, interaction.OnLeftExit);
        Part(go, "Right", 0.45f, 0, 0.2f, 1.4f, interaction.OnRightEnter, interaction.OnRightExit);
        Player player = go.AddComponent<Player>();
        player.rb = rb;
        player.collider = capsule;
        player.spriteRenderer = sprite;
        player.playerInteraction = interaction;
        player.playerHealth = health;
        player.playerController = controller;
        player.playerMovement = movement;
        return player;
    }

    // A trigger child of the player that reports to PlayerInteraction.
    static void Part(GameObject player, string name, float x, float y, float width, float height,
        UnityAction<OnTriggerDelegation> enter, UnityAction<OnTriggerDelegation> exit)
    {
        // The part is parented to the player on the player's layer, so x and y are offsets from
        // the player's position.
        GameObject go = Make(name, x, y, PlayerLayer, player);
        Collider(go, width, height, true);
        OnTrigger2DDelegator delegator = go.AddComponent<OnTrigger2DDelegator>();
        // Both events are created fresh, so each calls only the one PlayerInteraction method
        // given.
        delegator.Enter = new UnityEvent<OnTriggerDelegation>();
        delegator.Enter.AddListener(enter);
        delegator.Exit = new UnityEvent<OnTriggerDelegation>();
        delegator.Exit.AddListener(exit);
    }

    // A heart of the health display; its hit state stops time while it plays.
    public static GameObject Heart(int index)
    {
        // Placed on layer 0, at x equal to index and y 10.
        GameObject go = Make("Heart" + index, index, 10, 0);
        // HeartHit starts when HitTrigger is set above 0 and lasts 0.5. It is marked unscaled, so
        // the animator advances it by Time.fixedDeltaTime rather than Time.deltaTime. On starting
        // and on reaching its end it sends AnimStart and AnimEnd to the heart's behaviours, among
        // them the HeartAnimationEvents added next.
        Engine.AddState(go.AddComponent<Animator>(), "HeartHit", "HitTrigger", 0.5f, true, "AnimStart", "AnimEnd");
        go.AddComponent<HeartAnimationEvents>();
        return go;
    }

    // The hearts whose hit state has been set.
    public static int HeartsLost()
    {
        // Counts live objects that carry HeartAnimationEvents and whose HitTrigger float is above
        // 0. A heart never hit reads 0, so with one of three hit this gives 1. A heart whose float
        // is set back to 0 no longer counts.
        return Engine.Objects.Count(o => o.GetComponent<HeartAnimationEvents>() && o.GetComponent<Animator>().GetFloat("HitTrigger") > 0);
    }

    // A spike standing on the ground at height y.
    public static Spike Spike(float x, float y)
    {
        // Raised by half the trigger's 0.5 height, so its bottom rests at y.
        GameObject go = Make("Spike", x, y + 0.25f, 0);
        return Add<Spike>(go, "boxCollider", Collider(go, 0.8f, 0.5f, true));
    }

    public static Killzone Killzone(float x, float y, float width)
    {
        GameObject go = Make("Killzone", x, y, 0);
        // A 1-tall trigger centred at y on layer 0, stored as the killzone's boxCollider.
        return Add<Killzone>(go, "boxCollider", Collider(go, width, 1, true));
    }

    public static MovingPlatform MovingPlatform(float x1, float x2, float y)
    {
        // The platform starts at its first point, x1, with a solid 2 by 0.3 box on the ground
        // layer.
        GameObject go = Make("MovingPlatform", x1, y, GroundLayer);
        Collider(go, 2, 0.3f);
        // The two points are top-level objects rather than children, so they stay put while the
        // platform moves between them.
        return Add<MovingPlatform>(go, "speed", 2f, "point1", Make("Point1", x1, y, 0).transform,
            "point2", Make("Point2", x2, y, 0).transform, "errorMargin", 0.05f);
    }

    public static OneWayPlatform OneWayPlatform(float x, float y)
    {
        GameObject go = Make("OneWayPlatform", x, y, GroundLayer);
        go.tag = "Platform";
        // The effector and a solid 2 by 0.2 collider on the ground layer are passed in, along with
        // the ground and player masks.
        return Add<OneWayPlatform>(go, "checkDistance", 1f, "platformEffector", go.AddComponent<PlatformEffector2D>(),
            "boxCollider", Collider(go, 2, 0.2f), "whatIsGround", GroundMask, "whatIsPlayer", PlayerMask);
    }

    public static PatrollingEnemy Enemy(float x, float y)
    {
        GameObject go = Make("PatrollingEnemy", x, y, EnemyLayer);
        Animator animator = go.AddComponent<Animator>();
        // Two states of 0.5 each, started by the Alerted and Dead parameters; neither is unscaled
        // or sends events.
        Engine.AddState(animator, "PatrollingEnemy_Alert", "Alerted", 0.5f);
        Engine.AddState(animator, "PatrollingEnemy_Die", "Dead", 0.5f);
        // The child offsets fit the 1 by 1 body: groundCheck sits at its bottom, y -0.5; pitCheck
        // at (0.7, -0.4) lies just past its right side and below it; the 0.3-tall head trigger at
        // y 0.65 spans 0.5 to 0.8 on top. Being children, these offsets mirror when the enemy's x
        // scale is negative.
        return Add<PatrollingEnemy>(go, "speed", 2f, "rb", go.AddComponent<Rigidbody2D>(), "collider", Collider(go, 1, 1),
            "spriteRenderer", go.AddComponent<SpriteRenderer>(), "animator", animator, "groundCheckRadius", 0.3f,
            "whatIsGround", GroundMask, "groundCheck", Make("GroundCheck", 0, -0.5f, EnemyLayer, go).transform,
            "slopeCheckDistance", 0.6f, "maxSlopeAngle", 45f, "pitCheck", Make("PitCheck", 0.7f, -0.4f, EnemyLayer, go).transform,
            "maxFlipDistance", 0.8f, "patrolWaitTime", 1f, "alertDistance", 5f, "playerLayer", PlayerMask,
            "minAttackTime", 1f, "attackSpeedMultiplier", 2f, "headHitbox", Collider(Make("HeadHitbox", 0, 0.65f, EnemyLayer, go), 0.9f, 0.3f, true));
    }

    public static GameManager GameManager()
    {
        // The screen is made inactive at once, so tag lookups and the frame's message loops skip
        // it until it is activated.
        GameObject screen = Make("GameOverScreen", 0, 0, 0);
        screen.SetActive(false);
        GameObject go = Make("GameManager", 0, 0, 0);
        go.tag = "GameManager";
        GameManager manager = go.AddComponent<GameManager>();
        manager.gameOverScreen = screen;
        return manager;
    }

    // PlayerStats with the HUD tester that changes it.
    public static HealthBarHUDTester Stats()
    {
        GameObject go = Make("Stats", 0, 0, 0);
        // Starts full at 3 of 3, with room for two more containers up to 5.
        Add<PlayerStats>(go, "health", 3f, "maxHealth", 3f, "maxTotalHealth", 5f);
        return go.AddComponent<HealthBarHUDTester>();
    }

    /// <summary>
    /// With a parent, the position is set after parenting, so x and y are offsets from the parent;
    /// without one they are world coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, int layer, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.layer = layer;
        if (parent)
            go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// A box centred on the object, solid unless trigger is true.
    /// </summary>
    static BoxCollider2D Collider(GameObject go, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    // Adds a component and sets its serialized fields by name.
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Engine.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }
}
