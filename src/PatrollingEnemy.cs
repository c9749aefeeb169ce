/*
 * Ground enemy that patrols, spots the player, plays an alert animation, charges, and dies when
 * stomped. Start registers Patrol, Alert and Attack in possibleStates, begins in Patrol, and adds
 * Die as an always-accessible state, so the base loop can cut to Die from any state. Patrol walks
 * until a steep wall or a drop lies ahead, waits, turns and walks on; a player within
 * alertDistance ahead switches it to Alert. Alert waits out its animation and then enters Attack.
 * Attack charges faster for at least minAttackTime, then returns to Patrol once the player is no
 * longer ahead. Update separately hurts the player on body contact unless the enemy is dying.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrollingEnemy : BasicEnemy
{
    /* Attack behavior:
     * Walk back and forth on ground.
     * If player gets close, attack him.
    */

    [SerializeField] protected Transform pitCheck;
    [SerializeField] protected float maxFlipDistance;
    [SerializeField] protected float patrolWaitTime;
    [SerializeField] protected float alertDistance;
    [SerializeField] protected LayerMask playerLayer;
    [SerializeField] protected float minAttackTime; //Minimum number of seconds to attack
    [SerializeField] protected float attackSpeedMultiplier;
    [SerializeField] protected Collider2D headHitbox;

    protected enum States
    {
        Patrol,
        Alert,
        Attack,
        Die
    }

    protected Dictionary<States, EnemyState> possibleStates = new Dictionary<States, EnemyState>();
    protected bool hit;

    #region Start Here
    //Setup some inital stuff
    public override void Start()
    {

        base.Start();

        // The Alert and Attack transitions fetch their next state from this dictionary, so these
        // entries must exist before the first FixedUpdate.
        possibleStates.Add(States.Patrol, new Patrol(this));
        possibleStates.Add(States.Alert, new Alert(this));
        possibleStates.Add(States.Attack, new Attack(this));

        // Setting state here means the first FixedUpdate sees previousState as null and runs
        // Patrol.Init.
        possibleStates.TryGetValue(States.Patrol, out state);

        alwaysAccessibleStates.Add(new Die(this));
    }
    #endregion

    #region Update
    void Update()
    {
        // The player is hit on every frame the body contact lasts, but no longer once the enemy is
        // dying.
        if (player.playerInteraction.InteractingWith(collider) && state.GetType() != typeof(Die))
        {
            Debug.Log(player.playerInteraction.feetInteraction?.Other);
            player.playerHealth.Hit();
        }
    }
    #endregion

    #region Patrolling Methods

    //Ground check
    public bool PitCheck()
    {
        //Returns true if pit is detected
        RaycastHit2D pit = Physics2D.Raycast(pitCheck.position, Vector2.down, groundCheckRadius, whatIsGround);
        // A miss means no ground lies under pitCheck within groundCheckRadius, which is a drop
        // ahead.
        if (pit.collider == false)
        {
            return true;
        }
        return false;
    }

    //Movement method
    public override void Move(float speed)
    {
        base.Move(speed);
        // Stops all motion, including vertical, so both patrolling and charging halt at a ledge.
        if (PitCheck()) rb.velocity = Vector2.zero;
    }
    #endregion

    #region States

    public class Patrol : EnemyState
    {
        float timer;
        bool patrolling = true;

        public Patrol(PatrollingEnemy enemyObject)
        {
            enemy = enemyObject;
        }

        //Some initial stuff
        public override void Init()
        {
            // Runs on every entry from another state type, so returning from Attack starts walking
            // with a fresh timer.
            timer = (enemy as PatrollingEnemy).patrolWaitTime;
            patrolling = true;
        }

        //Patrolling behavior
        public override void Periodic()
        {
            PatrollingEnemy thisEnemy = enemy as PatrollingEnemy;
            // The normalized x is about 1 while moving sideways and 0 when stopped, giving the
            // animator a value independent of the actual speed.
            thisEnemy.animator.SetFloat("speed", Mathf.Abs(thisEnemy.rb.velocity.normalized.x));
            if (patrolling)
            {
                thisEnemy.Move(thisEnemy.speed);
                Vector2 forward = (thisEnemy.facingRight) ? Vector2.right : Vector2.left;
                RaycastHit2D wall = Physics2D.Raycast(thisEnemy.transform.position, forward, thisEnemy.maxFlipDistance, thisEnemy.whatIsGround);
                // A hit whose normal is more than maxSlopeAngle from up counts as a wall. For
                // example, with 45 a vertical wall (90) stops the enemy, but a 30 degree ramp does
                // not.
                if ((wall.collider && Vector2.Angle(wall.normal, Vector2.up) > thisEnemy.maxSlopeAngle) || thisEnemy.PitCheck())
                {
                    thisEnemy.rb.velocity = new Vector2(0, thisEnemy.rb.velocity.y);

                    patrolling = false;
                    timer = thisEnemy.patrolWaitTime;
                }
            }
            else
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the wait is
                // measured in physics steps.
                timer -= Time.deltaTime;

                //Timer is over
                if (timer <= 0.0f)
                {
                    // After patrolWaitTime seconds the enemy turns around, and the next Periodic
                    // walks the other way.
                    thisEnemy.Flip();
                    patrolling = true;
                }
            }
        }


        public override bool Check()
        {
            PatrollingEnemy thisEnemy = enemy as PatrollingEnemy;
            Vector2 forward = (thisEnemy.facingRight) ? Vector2.right : Vector2.left;
            // The ray only sees playerLayer colliders along the facing direction, so a player
            // behind the enemy is never noticed.
            RaycastHit2D playerHit = Physics2D.Raycast(thisEnemy.transform.position, forward, thisEnemy.alertDistance, thisEnemy.playerLayer);
            if (playerHit.collider)
            {
                return true;
            }
            return false;
        }

        public override EnemyState Transition()
        {
            // Returns a new Alert rather than the dictionary one; both behave the same because
            // Alert keeps no data of its own.
            return new Alert(enemy as PatrollingEnemy);
        }
    }

    public class Alert : EnemyState
    {
        public Alert(PatrollingEnemy enemyObject)
        {
            enemy = enemyObject;
        }

        public override void Init()
        {
            (enemy as PatrollingEnemy).rb.velocity = new Vector2(0, (enemy as PatrollingEnemy).rb.velocity.y);
            (enemy as PatrollingEnemy).animator.SetBool("Alerted", true);
        }

        public override void Periodic()
        {

        }

        public override bool Check()
        {
            Animator animator = (enemy as PatrollingEnemy).animator;
            // Stays false until animator layer 0 is in PatrollingEnemy_Alert and has played
            // through once (normalizedTime of 1 or more).
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("PatrollingEnemy_Alert"))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                {
                    return true;
                }
            }

            return false;
        }

        public override EnemyState Transition()
        {
            (enemy as PatrollingEnemy).animator.SetBool("Alerted", false);
            // Alerted is cleared before handing over to the shared Attack instance.
            EnemyState newState;
            (enemy as PatrollingEnemy).possibleStates.TryGetValue(States.Attack, out newState);
            return newState;
        }
    }

    public class Attack : EnemyState
    {
        float timer;

        public Attack(PatrollingEnemy enemyObject)
        {
            enemy = enemyObject;
        }

        //Do some different things when attacking
        public override void Init()
        {
            (enemy as PatrollingEnemy).animator.SetBool("Attack", true);
            // Sets the minimum charge time, which resets on every entry into Attack.
            timer = (enemy as PatrollingEnemy).minAttackTime;
        }

        //Attacking behavior
        public override void Periodic()
        {
            timer -= Time.deltaTime;
            PatrollingEnemy thisEnemy = enemy as PatrollingEnemy;
            // Uses PatrollingEnemy.Move, so a charge keeps the current facing and still stops at
            // ledges.
            thisEnemy.Move(thisEnemy.speed * thisEnemy.attackSpeedMultiplier);
        }

        public override bool Check()
        {
            // For example, with minAttackTime 2 the enemy charges for at least 2 seconds. After
            // that, each step ends the attack only when no player is within alertDistance ahead.
            if (timer <= 0.0f)
            {
                PatrollingEnemy thisEnemy = enemy as PatrollingEnemy;
                Vector2 forward = (thisEnemy.facingRight) ? Vector2.right : Vector2.left;
                RaycastHit2D playerHit = Physics2D.Raycast(thisEnemy.transform.position, forward, thisEnemy.alertDistance, thisEnemy.playerLayer);
                if (playerHit.collider)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override EnemyState Transition()
        {
            (enemy as PatrollingEnemy).animator.SetBool("Attack", false);
            // Attack is cleared, and the shared Patrol is returned; its Init restarts the patrol
            // timer.
            EnemyState newState;
            (enemy as PatrollingEnemy).possibleStates.TryGetValue(States.Patrol, out newState);
            return newState;
        }
    }

    public class Die : AlwaysAccessibleEnemyState
    {
        public Die(PatrollingEnemy enemyObject)
        {
            enemy = enemyObject;
        }

        public override void Init()
        {
            (enemy as PatrollingEnemy).animator.SetBool("Dead", true);

            //Stop all movement
            (enemy as PatrollingEnemy).rb.velocity = new Vector2(0, (enemy as PatrollingEnemy).rb.velocity.y);

            //Propel Player on kill
            GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
            // Bounces the player by holding the jump input and starting a jump on the object
            // tagged Player.
            CharacterController2D cc2 = playerObject.GetComponent<CharacterController2D>();
            PlayerMovement playerMovement = playerObject.GetComponent<PlayerMovement>();
            cc2.JumpHold(true);
            playerMovement.InitiateJump();
        }

        public override void Periodic()
        {

        }

        public override bool Check()
        {
            Animator animator = (enemy as PatrollingEnemy).animator;
            // Once the death animation has played through once, Transition runs and removes the
            // enemy.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("PatrollingEnemy_Die"))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool CheckForTrigger()
        {
            Player player = (enemy as PatrollingEnemy).player;
            // A stomp means the collider the player's feet are touching is this enemy's
            // headHitbox; the null check covers the case of no feet contact.
            if(player.playerInteraction.feetInteraction != null && player.playerInteraction.feetInteraction.Other == (enemy as PatrollingEnemy).headHitbox)
            {
                return true;
            }
            return false;
        }

        public override EnemyState Transition()
        {
            // Destroy takes effect after the current frame, and null becomes the current state.
            GameObject.Destroy(enemy.gameObject);
            return null;
        }
    }
    #endregion
}
