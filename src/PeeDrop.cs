/*
 * Moves one pee drop under a simple gravity step. An in-toilet drop falls until it is below the
 * water level, then scores a point. A missed drop flies until it passes a bounce x position,
 * rebounds once and drifts for 0.3 s. reset places the drop, randomises its starting velocity and
 * starts the matching coroutine, and each path ends in Recycle. OnDisable plays the matching pee
 * sound if it is not already playing.
 */
using UnityEngine;
using System.Collections;

public class PeeDrop : MonoBehaviour {
	public enum PeeDropType {InToilet, PissedOff};

	public Transform ToiletWaterLevel;
	public Transform PissOffBouncePos;

	public Vector3 InitNormalPeeDropVelocity;
    public Vector3 InitMissedPeeDropVelocity;

    public float PeeGravityY = -0.98f;

	PeeDropType type;
	Vector3 velocity;
	float ticker;

	// Use this for initialization
	void Start () {
        ticker = 0;
	}

    void OnEnable()
    {
    }

    void OnDisable()
    {
        StopAllCoroutines();

        if (type == PeeDropType.InToilet)
        {
            if (!AudioManager.Instance.IsPlayingSE("pee")
                && GameObject.Find("boy").GetComponent<Boy>().State == Boy.BoyState.Peeing)
            {
                AudioManager.Instance.PlaySE("pee");
            }
        }
        else if (type == PeeDropType.PissedOff) {
            if (!AudioManager.Instance.IsPlayingSE("missedPee")) {
                AudioManager.Instance.PlaySE("missedPee");
            }
        }
    }

	// Update is called once per frame
	void Update () {
	}

	IEnumerator step() {
		if (type == PeeDropType.InToilet) {
			while (transform.position.y >= ToiletWaterLevel.position.y) {
				drop();

				yield return 0;
			}

            //add score
			GameObject.Find("GameLogic").SendMessage("onAddScore");

            this.Recycle();
		}
	}

    IEnumerator stepPissed()
    {
        yield return StartCoroutine(stepPissed1());
        yield return StartCoroutine(stepPissed2());
    }

    IEnumerator stepPissed1() 
    {
       while (transform.position.x >= PissOffBouncePos.position.x)
        {
            drop();

            yield return 0;
        }

        velocity.x = -velocity.x * 1.5f;
        // The rebound is upward at 0 to full old speed: vy = -2 and a random 0.25 give 2 - 0.5 =
        // 1.5.
        velocity.y = Mathf.Abs(velocity.y) + -Mathf.Abs(velocity.y) * Random.Range(0, 1f);
    }

    IEnumerator stepPissed2()
    {
        while (ticker <= 0.3f)
        {
            drop();

            ticker += Time.deltaTime;

            yield return 0;
        }

        this.Recycle();
    }

	void drop() {
        // Velocity is updated before position, so each frame moves with the newly accelerated
        // speed.
        velocity.y += PeeGravityY * Time.deltaTime;

		transform.position += velocity * Time.deltaTime;
	}

	public void reset(PeeDropType t, Vector3 pos) {
		type = t;

		transform.position = pos;
        // Start runs once per object, so ticker is reset here for a reused drop to get its full
        // 0.3 s drift.
        ticker = 0;

		if (type == PeeDropType.InToilet) {
            velocity = InitNormalPeeDropVelocity;
            // Keeps 70% to 100% of the initial horizontal speed.
            velocity.x = velocity.x * 0.7f + velocity.x * 0.3f * Random.Range(0,1f);

            StartCoroutine(step());
		} else {
            velocity = InitMissedPeeDropVelocity;
            velocity.x = velocity.x * 0.7f + velocity.x * 0.3f * Random.Range(0, 1f);

			StartCoroutine(stepPissed());
		}
	}
}
