/*
 * Spawns and animates a chain attack between two points through four timed stages, then removes
 * itself. BuildChain must be called once after instantiation: it lays out sprite links along the
 * line, hits enemies on it and starts the Stage1 timer. Update counts the timer down and calls
 * each SwitchToStage method as its stage ends. Stages 2 and 4 swap sprites and respace the
 * existing links, while stage 3 rebuilds them. In Stage4 the chain pulls the player along it for a
 * dash, drags enemies back toward the start, or tracks an attached enemy; EndChain then fires
 * ChainEndedEvent, stuns the enemies collected in hitEnemies and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chain : MonoBehaviour
{
    /// <summary>
    /// Raised from EndChain just before the object is destroyed.
    /// </summary>
    public event System.Action ChainEndedEvent;

    private enum State
    {
        Stage1,
        Stage2,
        Stage3,
        Stage4
    }

	/// <summary>
	/// Link prefabs for each stage. The first of each pair is used for every link except the last,
	/// and the second for the final, farthest link.
	/// </summary>
	public GameObject Chain11;
	public GameObject Chain12;
	public GameObject Chain21;
	public GameObject Chain22;
	public GameObject Chain31;
	public GameObject Chain32;
	public GameObject Chain41;
	public GameObject Chain42;

    public float Stage1Time = 0.5f;
    public float Stage2Time = 0.5f;
    public float Stage3Time = 0.5f;
    /// <summary>
    /// Amount trimmed from each stage's sprite width to get the link spacing, so neighbouring links
    /// overlap by this much.
    /// </summary>
    public float ChainLink1Offset;
    public float ChainLink2Offset;
    public float ChainLink3Offset;
    public float ChainLink4Offset;
    /// <summary>
    /// Units per second the chain retracts in Stage4. It is also the dash speed, and 1.5 times it
    /// is the speed at which enemies are pulled.
    /// </summary>
    public float PullChainSpeed;
    public float ChainDamage;

    /// <summary>
    /// Renderers of the current links, which are children of this transform, ordered from the start
    /// point outward.
    /// </summary>
    private List<SpriteRenderer> chainLinks = new List<SpriteRenderer> ();
    /// <summary>
    /// Enemies touched during Stage4. The list is cleared on entering Stage4 and stunned in
    /// EndChain.
    /// </summary>
    private List<Enemy> hitEnemies = new List<Enemy>();

    /// <summary>
    /// How far the chain has retracted in Stage4; HitEnemies shortens its line by this amount.
    /// </summary>
    private float pulledDist;
    /// <summary>
    /// Vector from start to target. While an attached enemy is held on a pull, it is recomputed
    /// every frame from the player to that enemy.
    /// </summary>
    private Vector2 dir;
    private float timer;
    private State state;
    private Vector2 start;
    private Vector2 target;
    private float chainLength;
    private bool isDash;
    private EntityPhysics playerPhysics;
    private Player player;
    private Transform attachedEnemy;
    private bool playedHitAnims;

    private static readonly List<string> PUNCH_SOUND = new List<string>()
    {
        "punch_woosh_01",
        "punch_woosh_02",
        "punch_woosh_03",
    };

    private static readonly List<string> PUNCH_HIT_SOUND = new List<string>()
    {
        "punch_contact_01",
        "punch_contact_02",
        "punch_contact_03",
    };

    private void Start() {

	}

    public void BuildChain(Vector2 _start, Vector2 _target, bool _isDash, Player _player, Transform _attachedEnemy)
    {
        start = _start;
        target = _target;
        isDash = _isDash;
        player = _player;
        playerPhysics = player.physics;
        attachedEnemy = _attachedEnemy;

        float dist = (start - target).magnitude;
        // Link spacing. Example: a sprite 2.2 wide with offset 0.2 gives spacing 2, so for dist 10
        // amountOfBlocks is 5 - 1 = 4 links. If dist is under twice the spacing, the count is zero
        // or negative and no links are made.
        float length = Chain11.GetComponent<SpriteRenderer>().bounds.size.x - ChainLink1Offset;
        int amountOfBlocks = (int)(dist / length) - 1;
        float xOff = length / 2;
        for (int i = 0; i < amountOfBlocks; i++)
        {
            GameObject go = null;
            if (i < amountOfBlocks - 1)
            {
                go = Instantiate(Chain11);
            }
            else
            {
                go = Instantiate(Chain12);
            }
            chainLinks.Add(go.GetComponent<SpriteRenderer>());
            go.transform.parent = transform;
            // Links are placed at negative local x (-1, -3, -5, -7 in the example). The flipped x
            // scale set below mirrors them so they run from start toward target.
            go.transform.localPosition = new Vector2(-xOff, 0);
            xOff += length;
        }

        AudioManager.PlaySound(PUNCH_SOUND.GetRandom(), Vector2.zero, 1, player.transform);

        transform.localScale = new Vector3(-1, 1, 1);
        dir = target - start;
        chainLength = dir.magnitude;
        // Vector2.Angle is unsigned, so the sign of dir's y component chooses between
        // counterclockwise and clockwise rotation.
        transform.eulerAngles = new Vector3(0, 0, Vector2.Angle(dir, Vector2.right) 
            * Mathf.Sign(Vector2.Dot(dir, Vector2.up)));

        state = State.Stage1;
        timer = Stage1Time;

        // Opening strike along the chain line. Each EnemyBody collider the linecast crosses gets a
        // hit effect, a contact sound, a combo hit typed by isDash and 5 damage.
        HitEnemies(delegate (Collider2D c) {
            GameObject go = Instantiate(player.SwordHits[3], c.transform.position, Quaternion.identity);
            go.transform.localScale = new Vector3(player.FaceDir, 1, 1);
            AudioManager.PlaySound(PUNCH_HIT_SOUND.GetRandom(), c.transform.position, 1, true);
            player.GameStateManager.ComboHit(0.1f, isDash ? AttackType.ChainDash : AttackType.ChainPull);
            c.GetComponent<Enemy>().Damage(Vector2.zero, 5);
        });
    }

    private void SwitchToStage2()
    {
        for (int i = 0; i < chainLinks.Count; i++)
        {
			Sprite s = null;
            if (i < chainLinks.Count - 1) {
				s = Chain21.GetComponent<SpriteRenderer>().sprite;
			} else {
				s = Chain22.GetComponent<SpriteRenderer>().sprite;
			}
			chainLinks[i].sprite = s;
            // Shifts link i by i times the offset difference, so the spacing follows
            // ChainLink2Offset without a rebuild; the link count stays what Stage1 produced.
            chainLinks[i].transform.localPosition += new Vector3(ChainLink1Offset, 0) * i;
            chainLinks[i].transform.localPosition -= new Vector3(ChainLink2Offset, 0) * i;
        }
    }

    private void SwitchToStage3()
    {
        // Stage3 uses a different sprite width, so the links are rebuilt instead of respaced.
        for (int i = 0; i < chainLinks.Count; i++)
        {
            Destroy(chainLinks[i].gameObject);
        }
        chainLinks.Clear();

		float dist = (target - start).magnitude;
		float length = Chain31.GetComponent<SpriteRenderer>().bounds.size.x - ChainLink3Offset;
		int amountOfBlocks = (int)(dist / length) - 1;
		float xOff = length / 2;
		for (int i = 0; i < amountOfBlocks; i++)
		{
			GameObject go = null;
			if (i < amountOfBlocks - 1)
			{
				go = Instantiate(Chain31);
			}
			else
			{
				go = Instantiate(Chain32);
			}
			chainLinks.Add(go.GetComponent<SpriteRenderer>());
			go.transform.parent = transform;
			// Reset so each link takes only the parent's flip and rotation.
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector2(-xOff, 0);
            go.transform.localRotation = Quaternion.identity;
			xOff += length;
		}
    }

    private void SwitchToStage4()
    {
		for (int i = 0; i < chainLinks.Count; i++)
        {
			Sprite s = null;
			if (i < chainLinks.Count - 1)
            {
				s = Chain41.GetComponent<SpriteRenderer>().sprite;
			} else {
				s = Chain42.GetComponent<SpriteRenderer>().sprite;
			}
			chainLinks[i].sprite = s;
			chainLinks[i].transform.localPosition += new Vector3(ChainLink3Offset, 0) * i;
			chainLinks[i].transform.localPosition -= new Vector3(ChainLink4Offset, 0) * i;
		}

        // Stage4 is the retract phase, so hitEnemies and the one-shot hit effect flag start over
        // here.
        AudioManager.PlaySound(PUNCH_SOUND.GetRandom(), Vector2.zero, 1, player.transform);
        playedHitAnims = false;
        hitEnemies.Clear();
    }

    private void EndChain()
    {
        if (ChainEndedEvent != null)
        {
            ChainEndedEvent();
        }

        // Unity's Destroy takes effect at the end of the frame, so the code below still runs
        // against the player and the enemies.
        Destroy(gameObject);

        // A small upward push for a dash that ends while the player is airborne.
        if (isDash && !player.physics.IsGrounded) {
            player.physics.Knockback(Vector2.up, 0.1f);
        }

        foreach(Enemy e in hitEnemies)
        {
            // Unity objects compare false once destroyed, which skips enemies killed during the
            // pull.
            if (e) {
				e.Stun(1);
                e.physics.Knockback(Vector2.zero, 0.1f);
            }
        }
    }

    private void HitEnemies(System.Action<Collider2D> _hitFunc)
    {
        Vector2 norm = dir.normalized;
		// Example: with chainLength 12 and pulledDist 4, the linecast runs from 2 to 8 units past
		// start. The quarter of the remaining length nearest the start is not tested.
		float length = chainLength - pulledDist;
		float lengthWithoutPulling = length / 4;
        Vector2 start = this.start + norm * lengthWithoutPulling;
        Vector2 target = this.start + norm * length;
        // While an enemy is held on a pull, the line runs from the player to that enemy instead.
        if (attachedEnemy && !isDash)
        {
            start = player.transform.position;
            target = attachedEnemy.position;
        }
        RaycastHit2D[] hits = Physics2D.LinecastAll(start, target, 1 << LayerMask.NameToLayer("EnemyBody"));

        foreach (RaycastHit2D rh in hits)
        {
            _hitFunc(rh.collider);
        }
    }

    private void UpdateChain()
    {
        for(int i = 0; i < chainLinks.Count; i++)
        {
            Destroy(chainLinks[i].gameObject);
        }
        chainLinks.Clear();
        float length = dir.magnitude;
        // Sized with the Stage4 sprite so the spacing matches the links laid out by
        // SwitchToStage4.
        float linkLength = Chain41.GetComponent<SpriteRenderer>().bounds.size.x - ChainLink4Offset;
        int amountOfBlocks = (int)(length / linkLength) - 1;
        float xOff = linkLength / 2;
        for (int i = 0; i < amountOfBlocks; i++)
        {
            GameObject go = null;
            if (i < amountOfBlocks - 1)
            {
                go = Instantiate(Chain41);
            }
            else
            {
                go = Instantiate(Chain42);
            }
            chainLinks.Add(go.GetComponent<SpriteRenderer>());
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector2(-xOff, 0);
            go.transform.localRotation = Quaternion.identity;
            xOff += linkLength;
        }
        // Reapplied because dir changes every frame while an enemy is tracked.
        transform.localScale = new Vector3(-1, 1, 1);
        transform.eulerAngles = new Vector3(0, 0, Vector2.Angle(dir, Vector2.right)
            * Mathf.Sign(Vector2.Dot(dir, Vector2.up)));
    }

    private void UpdateStage4()
    {
        if(attachedEnemy && !isDash)
        {
            dir = attachedEnemy.position - player.transform.position;
            // Lengthens dir by one unit so the chain reaches just past the enemy's position.
            dir += dir.normalized;
            UpdateChain();
        }
        else
        {
            // Retracting: each link slides toward local x = 0 at the start end and is destroyed
            // once it passes 0.2. Iterating backward keeps the indexes valid across RemoveAt.
            pulledDist += PullChainSpeed * Time.deltaTime;
            for (int i = chainLinks.Count - 1; i >= 0; i--)
            {
                chainLinks[i].transform.localPosition += Vector3.right * PullChainSpeed * Time.deltaTime;
				Vector3 p = chainLinks[i].transform.localPosition;
                if(p.x > 0.2f)
                {
					Destroy(chainLinks[i].gameObject);
					chainLinks.RemoveAt(i);
                }
            }
        }


        Vector2 normDir = dir.normalized;
        if (isDash)
        {
            // Dash: the player is driven along the chain, and downward speed is dropped while
            // grounded. Enemies within radius 2 of the player take ChainDamage once each, as
            // tracked by hitEnemies.
            Vector2 vel = normDir * PullChainSpeed;
            if(vel.y < 0 && playerPhysics.IsGrounded)
            {
                vel.y = 0;
            }
            playerPhysics.Knockback(vel, 0.05f);

            player.HitEnemies(Physics2D.OverlapCircleAll(player.transform.position, 2), false, delegate (Enemy e) {
                if (!hitEnemies.Contains(e))
                {
                    hitEnemies.Add(e);
                    e.Damage(Vector2.zero, ChainDamage, vel);
                }
            });
        }
        else
        {
            HitEnemies(delegate (Collider2D c) {
                Enemy en = c.GetComponent<Enemy>();
                if(en != null)
                {
					// Pulls each enemy on the line back toward the start at 1.5 times the chain
					// speed, dropping downward speed while that enemy is grounded. Each enemy is
					// recorded once for EndChain.
					Vector2 vel = -normDir * PullChainSpeed * 1.5f;
					if(vel.y < 0 && en.physics.IsGrounded)
					{
					    vel.y = 0;
					}
					en.physics.Knockback(vel, 0.05f);
                    if (!hitEnemies.Contains(en))
                    {
                        hitEnemies.Add(en);
                    }
                }
            });

            // Once a quarter of the chain has retracted, spawns one hit effect per enemy on the
            // line, mirrored against the player's facing.
            if (pulledDist > chainLength * 0.25f && !playedHitAnims)
            {
                playedHitAnims = true;
                HitEnemies(delegate (Collider2D c) {
                    GameObject go = Instantiate(player.SwordHits[3], c.transform.position, Quaternion.identity);
                    go.transform.localScale = new Vector3(-player.FaceDir, 1, 1);
                });
            }
        }

    }
	
	// Update is called once per frame
	private void Update() {
        // Stage1 and Stage2 reload the timer as they end, but Stage3 does not, so the timer has no
        // effect in Stage4.
        timer -= Time.deltaTime;

        switch(state)
        {
            case State.Stage1:
                if (timer <= 0)
                {
                    state = State.Stage2;
                    timer = Stage2Time;
                    SwitchToStage2();
                }
                break;

            case State.Stage2:
                if (timer <= 0)
                {
                    state = State.Stage3;
                    timer = Stage3Time;
                    SwitchToStage3();
                }
                break;

            case State.Stage3:
                if (timer <= 0)
                {
                    state = State.Stage4;
                    SwitchToStage4();
                }
                break;

            case State.Stage4:
                UpdateStage4();
                // The chain ends when an attached enemy is within 3 units. For a dash, or a pull
                // without a live attached enemy, it ends when under 2.5 units remain unretracted;
                // with chainLength 10, that happens once pulledDist exceeds 7.5.
                if(dir.magnitude < 3 || ((!attachedEnemy || isDash) && pulledDist > chainLength - 2.5f))
                {
                    EndChain();
                }
                break;
        }
	}
}
