/*
 * Drives a dropped pickup that arcs from a start point to a destination, spins, and becomes
 * collectable on its first touchdown. A spawner must call SetStartPosition before SetDestination,
 * because SetDestination reads the start height. Update moves the box sideways with a lerp and
 * vertically with a projectile formula. The first landing makes it EATABLE and starts a
 * blink-then-destroy countdown. When the local player touches it, the box pays coins or a
 * mode-dependent buff, then rises and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class DroppedObject : MonoBehaviour
{
    /// <summary>
    /// NONE_EATABLE while airborne before the first landing, EATABLE after it, EATEN once picked
    /// up.
    /// </summary>
    enum STATE
    {
        NONE_EATABLE    ,       // ¸ÔÀ» ¼ö ¾øÀ½
        EATABLE         ,       // ¸ÔÀ» ¼ö ÀÖÀ½
        EATEN           ,       // ¸Ô¾úÀ½
    }

    public float rotationSpeed = 1f;


    /// <summary>
    /// Gravity shared by the arc in GetY and the flight-time solve in SetDestination; both must use
    /// it for the box to reach the destination as it lands.
    /// </summary>
    private const float g_ = 12.6f;
    /// <summary>
    /// Vertical launch speed, chosen in SetDestination and cut to 70% on each landing so every
    /// bounce is lower.
    /// </summary>
    private float v0_;
    private float t_;
    private Vector3 startPosition_;
    private Vector3 destPosition_;
    private float speed_;
    /// <summary>
    /// Lerp parameter; Vector3.Lerp clamps it, so values past 1 keep the box at the destination.
    /// </summary>
    private float delta_;
    private float rotY_;
    private STATE state_;
    /// <summary>
    /// Positive means a coin drop; zero makes Eat grant a buff and delays blinking by 10 more
    /// seconds.
    /// </summary>
    private int    coin_;
    private bool awakeBox;
    private GimmickType gimmickType;

    void Start()
    {
        rotY_   = Random.Range( 0f, 360f );
        state_  = STATE.NONE_EATABLE;
    }
    
    void Update()
    {
        UpdatePosition();
        UpdateRotation();
    }

    void UpdatePosition()
    {
        if( state_ != STATE.EATEN )
        {
            delta_ += speed_ * Time.deltaTime;
            Vector3 pos = Vector3.Lerp( startPosition_, destPosition_, delta_ );
            pos.y = GetY();
            transform.position = pos;
        }
        else
        {
            Vector3 pos = transform.position;
            // The rise is 0.1 units per frame, so its speed follows the frame rate; the box is
            // removed 2.5 units above its start height.
            pos.y += 0.1f;
            transform.position = pos;
            if( pos.y > startPosition_.y + 2.5f )
            {
                Destroy( gameObject );
            }
        }
    }

    void UpdateRotation()
    {
        if( state_ != STATE.EATEN )
        {
            rotY_ += Time.deltaTime * 360;            
        }
        else
        {
            // ¸Ô¾úÀ¸¸é »Ú»ÚºØ
            rotY_ += Time.deltaTime * 360 * 2;                        
        }
        // rotationSpeed scales the angle; zero or less leaves the rotation untouched.
        if( rotationSpeed > 0 )
        {
            transform.rotation = Quaternion.AngleAxis( rotY_ * rotationSpeed, Vector3.up );
        }
    }

    private float GetY()
    {
        t_ += Time.deltaTime;
        // Height above the start level, y = v0·t − g·t²/2; with v0 = 6.3 it returns to 0 at t = 1
        // s.
        float y = v0_ * t_ - g_ * 0.5f * t_ * t_;
		// Below ground the height is clamped, the next bounce starts at 70% speed and the box
		// becomes collectable.
		if( y < 0f ) {
			v0_ *= 0.7f;
			y = 0f;
			t_ = 0f;
			state_ = STATE.EATABLE;
			StartCoroutine( "BlinkRoutine" ) ;
		}
		return y + startPosition_.y;
    }

    void SetStartPosition( Vector3 startPosition )
    {
        startPosition_ = startPosition;
    }

    void SetDestination( Vector3 destPosition )
    {
        
        destPosition_   = destPosition;
        v0_             = Random.Range( 4f, 10f );        
        // Positive root of v0·t − g·t²/2 = destY − startY, the landing time; speed_ = 1/t makes
        // delta_ reach 1 then. Equal heights with v0 = 6.3 give t = 12.6 / 12.6 = 1 s.
        float t         = ( v0_ + Mathf.Sqrt( v0_ * v0_ + 2f * g_ * ( startPosition_.y - destPosition.y ) ) ) / g_;
        speed_          = 1f / t;
    }

    void SetCoin( int coin )
    {
        coin_   = coin;
    }

    void SetAwakeBox( bool isAwake )
	{
		awakeBox = isAwake;
	}

    void OnTriggerEnter( Collider other )
    {
        if( other.gameObject == LevelManager.instance.GetMyPlayer() && state_ == STATE.EATABLE )
        {
            Eat();
        }
    }
    
    /// <summary>
    /// Forwarding stays lets a player already overlapping collect the box the moment it becomes
    /// EATABLE.
    /// </summary>
    void OnTriggerStay( Collider other )
    {
        OnTriggerEnter( other );
    }

    void Eat()
    {
        // Setting EATEN first makes later trigger calls fail the EATABLE check, so a box pays out
        // once.
        state_      = STATE.EATEN;
        if( coin_ > 0 )
        {
            if( !FriendManager.CheckPunished( Punish.ZeroProfit ) )
            {
                LevelManager.instance.GetMyPlayerAI().AddCoin( coin_ );
                BattleLogManager.BonusCoin( coin_ );
            }
        }
        else
        {            
            AddRandomBuff();            
        }

        MeshRenderer mesh   = GetComponentInChildren<MeshRenderer>();
        // Blinking may have left the mesh hidden.
        mesh.enabled        = true;
        
        AudioSource audio = GetComponent<AudioSource>();
        AudioManager.PlaySFX( audio );
        
        // This also cancels the routine's Destroy; removal then comes from the rising branch of
        // UpdatePosition.
        StopCoroutine( "BlinkRoutine" );
    }

    void AddRandomBuff()
    {
        if( SharedData.GetGameMode() == GameMode.Survivor )
        {
            ApplyInSurvivor();
        }
        else if( SharedData.GetGameMode() == GameMode.Boss )
        {
            ApplyInBossBattle();
        }
    }

    void ApplyInSurvivor()
    {
		if( LevelScoreData.instance.firstboxround == 0 ) {
			LevelScoreData.instance.firstboxround = LevelRoundData.instance.GetCurrentRound();
		}
		LevelScoreData.instance.chestOpenCount += 1;
		int rand;
		// Round 1 always gives BloodLust; later rounds draw 1 to 5, as Random.Range excludes the
		// upper bound.
		if( LevelRoundData.instance.GetCurrentRound() == 1 ) {
			rand = 3;
		}
		else {
			rand = Random.Range(1, 6);
		}
		switch( rand )
		{
		case 1:
			{
				DropBuffManager.Heal();                
			}break;
		case 2:
			{
                DropBuffManager.HumanBomb();
			}break;
		case 3:
			{
                DropBuffManager.BloodLust();                
			}break;
		case 4:
			{
                DropBuffManager.DoubleScore();
			}break;
		case 5:
			{
                DropBuffManager.Invincible();
			}break;
		}
	}

    void ApplyInBossBattle()
    {
        LevelScoreData.instance.chestOpenCount += 1;
        if( awakeBox )
        {
            DropBuffManager.AwakeBuff();
        }
        else
        {
            int rand;
            if( LevelRoundData.instance.GetCurrentRound() == 1 ) {
                rand = 3;
            }
            else {
                rand = Random.Range(1, 6);
            }
            switch( rand )
            {
            case 1:
                {
                    DropBuffManager.Heal();                
                }break;
            case 2:
                {
                    DropBuffManager.HumanBomb();
                }break;
            case 3:
                {
                    DropBuffManager.BloodLust();                
                }break;
            case 4:
                {
                    DropBuffManager.DoubleScore();
                }break;
            case 5:
                {
                    DropBuffManager.Invincible();
                }break;
            }
        }
    }
    
    IEnumerator BlinkRoutine()
    {
		if( !awakeBox ) {
			// Timeline after landing: buff boxes last 10 + 2 + 3 = 15 s, coin boxes 5 s, awake
			// boxes 3 + 2 = 5 s.
			if( coin_ == 0 )
				yield return new WaitForSeconds( 10f );
			yield return new WaitForSeconds( 2f );
			float timeStamp = Time.time;        
			MeshRenderer renderer   = GetComponentInChildren<MeshRenderer>();
			while( Time.time - timeStamp < 3f )
			{
				// Toggles every 0.1 s: 0.25 s elapsed gives 2, visible; 0.31 s gives 3, hidden.
				int test = Mathf.FloorToInt( (Time.time - timeStamp) / 0.1f );
				if( test % 2 == 0 )
				{
					renderer.enabled = true;
				}
				else
				{
					renderer.enabled = false;
				}
				yield return 0;
			}
		}
		else {
			yield return new WaitForSeconds( 3f );
			float timeStamp = Time.time;        
			MeshRenderer renderer   = GetComponentInChildren<MeshRenderer>();
			while( Time.time - timeStamp < 2f )
			{
				int test = Mathf.FloorToInt( (Time.time - timeStamp) / 0.1f );
				if( test % 2 == 0 )
				{
					renderer.enabled = true;
				}
				else
				{
					renderer.enabled = false;
				}
				yield return 0;
			}          
		}
        Destroy( gameObject );
    }

}
