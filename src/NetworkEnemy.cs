/*
 * Keeps one enemy in step across the Photon room. The owning client listens to the Enemy's events
 * and rebroadcasts each one as an RPC to all clients. Every client, the sender included, then runs
 * the matching EnemyActions call. Position and rotation stream from the owner through
 * OnPhotonSerializeView, and non-owners ease toward them in Update. Provoking requests ownership,
 * and both provoking and the can-be-eaten flag wait the shared transfer delay before sending.
 * UpdateState hands a newly joined player a snapshot that UpdateProperties replays through the
 * same RPC handlers.
 */
using System.Collections;

using UnityEngine;

public class NetworkEnemy : Photon.MonoBehaviour
{
	private Enemy enemy;

	private EnemyActions enemyActions;

	private Transform myTransform;

	/// <summary>
	/// Latest pose received from the owner; non-owners interpolate toward it each frame.
	/// </summary>
	private Vector3 realPosition;

	private Quaternion realRotation;

	/// <summary>
	/// Set on every client by the SetEnemyCanBeEaten RPC and resent in the snapshot for new
	/// players.
	/// </summary>
	private bool canBeEaten;

	/// <summary>
	/// The owner records these when it provokes the enemy, so UpdateState can make a new player
	/// provoke it by the same player and in the same forced mode.
	/// </summary>
	private bool isLastForcedProvoked;

	private int provokedViewId;

	/// <summary>
	/// Recorded by the owner in OnRemove and sent in UpdateState, so a new player removes an eaten
	/// enemy the same way.
	/// </summary>
	private bool isEnemyEaten;

	private void Start()
	{
		this.CheckToSetupReferences();
		// Seeding the targets with the current pose keeps Update from pulling a non-owned enemy
		// toward the origin before the first stream packet arrives.
		this.realPosition = this.myTransform.position;
		this.realRotation = this.myTransform.rotation;
		// Only the owner drives the enemy; CallProvoked refreshes this flag after a possible
		// ownership change.
		this.enemy.isControllable = base.photonView.isMine;
		this.enemy.onProvoked += this.OnProvoked;
		this.enemy.onAttack += this.OnAttack;
		this.enemy.onBecomeSafe += this.OnBecomeSafe;
		this.enemy.onEndAttack += this.OnEndAttack;
		this.enemy.onApplyDamage += this.OnApplyDamage;
		this.enemy.onRemove += this.OnRemove;
		// The master client asks to own each enemy as it starts.
		if (PhotonNetwork.isMasterClient)
		{
			base.photonView.RequestOwnership();
		}
	}

	private void OnDestroy()
	{
		// Unity's bool check on a destroyed component is false, so events are unsubscribed only
		// while the Enemy still exists.
		if (this.enemy)
		{
			this.enemy.onProvoked -= this.OnProvoked;
			this.enemy.onAttack -= this.OnAttack;
			this.enemy.onBecomeSafe -= this.OnBecomeSafe;
			this.enemy.onEndAttack -= this.OnEndAttack;
			this.enemy.onApplyDamage -= this.OnApplyDamage;
			this.enemy.onRemove -= this.OnRemove;
		}
	}

	private void Update()
	{
		// Interpolation stops once the enemy is dead or eaten. Each frame closes deltaTime * 5 of
		// the remaining gap, e.g. at 60 fps about 0.083, so roughly 8% of the distance.
		if (!base.photonView.isMine && this.enemy.State != Constants.EnemyState.kEnemyDead && this.enemy.State != Constants.EnemyState.kEnemyEaten)
		{
			this.myTransform.position = Vector3.Lerp(this.myTransform.position, this.realPosition, Time.deltaTime * 5f);
			this.myTransform.rotation = Quaternion.Lerp(this.myTransform.rotation, this.realRotation, Time.deltaTime * 5f);
		}
	}

	/// <summary>
	/// Lazily fills the three references and is called at the top of every RPC handler and
	/// OnPhotonSerializeView, so they work even if they run before Start. EnemyActions is added,
	/// not looked up, and the null check keeps a second one from being added on later calls.
	/// </summary>
	private void CheckToSetupReferences()
	{
		if (this.myTransform == null)
		{
			this.myTransform = base.transform;
		}
		if (this.enemyActions == null)
		{
			this.enemyActions = base.gameObject.AddComponent<EnemyActions>();
		}
		if (this.enemy == null)
		{
			this.enemy = base.GetComponent<Enemy>();
		}
	}

	private void OnProvoked(KTPlayer player, bool isForced)
	{
		// Any client may provoke: it asks for ownership first, and CallProvoked sends the RPC
		// after the delay only if ownership has arrived.
		this.CheckAndRequestOwnership();
		base.StartCoroutine(this.CallProvoked(player, isForced));
	}

	private IEnumerator CallProvoked(KTPlayer player, bool isForced)
	{
		yield return new WaitForSeconds(PhotonMatchMaker.ownershipTransferCallDelay);

		// A client that did not gain ownership stops driving the enemy and sends nothing.
		this.enemy.isControllable = base.photonView.isMine;
		if (base.photonView.isMine)
		{
			this.isLastForcedProvoked = isForced;
			this.provokedViewId = player.GetComponent<PhotonView>().viewID;
			base.photonView.RPC("Provoked", PhotonTargets.All, new object[]
			{
				isForced,
				player.GetComponent<PhotonView>().viewID
			});
		}
	}

	[PunRPC]
	private void Provoked(bool isForced, int viewId)
	{
		this.CheckToSetupReferences();
		// Find returns null if the player's view has not been created on this client yet, or the
		// player has left; the enemy is then not provoked here.
		PhotonView playerView = PhotonView.Find(viewId);
		KTPlayer player = playerView ? playerView.GetComponent<KTPlayer>() : null;
		this.enemyActions.Provoked(player, isForced);
	}

	private void OnAttack()
	{
		// Events raised on non-owners are dropped, so each event is broadcast once, by the owner;
		// the other On handlers follow the same rule.
		if (base.photonView.isMine)
		{
			base.photonView.RPC("Attack", PhotonTargets.All, null);
		}
	}

	[PunRPC]
	private void Attack()
	{
		this.CheckToSetupReferences();
		this.enemyActions.Attack();
	}

	private void OnBecomeSafe()
	{
		if (base.photonView.isMine)
		{
			base.photonView.RPC("BecomeSafe", PhotonTargets.All, null);
		}
	}

	[PunRPC]
	private void BecomeSafe()
	{
		this.CheckToSetupReferences();
		this.enemyActions.BecomeSafe();
	}

	private void OnEndAttack()
	{
		if (base.photonView.isMine)
		{
			base.photonView.RPC("EndAttack", PhotonTargets.All, null);
		}
	}

	[PunRPC]
	private void EndAttack()
	{
		this.CheckToSetupReferences();
		this.enemyActions.EndAttack();
	}

	/// <summary>
	/// playerId is the attacker's PhotonView viewID, compared in ApplyEnemyDamage against the local
	/// player's view.
	/// </summary>
	private void OnApplyDamage(int damage, int playerId)
	{
		if (base.photonView.isMine)
		{
			base.photonView.RPC("ApplyEnemyDamage", PhotonTargets.All, new object[]
			{
				damage,
				playerId
			});
		}
	}

	[PunRPC]
	private void ApplyEnemyDamage(int damage, int playerId)
	{
		this.CheckToSetupReferences();
		bool isLocalPlayer = false;
		// Only the client whose own player dealt the blow treats it as local; UpdateProperties
		// passes -1 to replay damage with no attacker.
		if (PhotonNetwork.player.IsLocal && playerId == GameController.SharedController().player.GetComponent<PhotonView>().viewID)
		{
			isLocalPlayer = true;
		}
		bool isDead = this.enemyActions.ApplyDamage(damage, isLocalPlayer);
		// The kill reward is added only on the attacker's own client, so the score is counted
		// once.
		if (isDead && isLocalPlayer)
		{
			GameController.SharedController().player.GetComponent<NetworkCharacter>().UpdateScore(this.enemy.rewardValue);
		}
	}

	private void OnRemove(bool isEaten)
	{
		if (base.photonView.isMine)
		{
			this.isEnemyEaten = isEaten;
			base.photonView.RPC("RemoveEnemy", PhotonTargets.All, new object[]
			{
				isEaten
			});
		}
	}

	[PunRPC]
	private void RemoveEnemy(bool isEaten)
	{
		this.CheckToSetupReferences();
		this.enemyActions.Remove(isEaten);
	}

	/// <summary>
	/// Waits the same delay as CallProvoked, then broadcasts only if this client owns the enemy;
	/// otherwise the request is dropped.
	/// </summary>
	private IEnumerator CallCanBeEaten(bool canBeEaten)
	{
		yield return new WaitForSeconds(PhotonMatchMaker.ownershipTransferCallDelay);
		if (base.photonView.isMine)
		{
			base.photonView.RPC("SetEnemyCanBeEaten", PhotonTargets.All, new object[]
			{
				canBeEaten
			});
		}
	}

	[PunRPC]
	private void SetEnemyCanBeEaten(bool canBeEaten)
	{
		this.CheckToSetupReferences();
		// Only enemies with an EnemyEatTransform pass the flag on, but the field is kept either
		// way for snapshots.
		if (base.GetComponent<EnemyEatTransform>())
		{
			base.GetComponent<EnemyEatTransform>().SetCanBeEaten(canBeEaten);
		}
		this.canBeEaten = canBeEaten;
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		this.CheckToSetupReferences();
		// The owner writes position and then rotation; readers take them back in the same order
		// and with the same types.
		if (stream.isWriting)
		{
			stream.SendNext(this.myTransform.position);
			stream.SendNext(this.myTransform.rotation);
		}
		else
		{
			this.realPosition = (Vector3)stream.ReceiveNext();
			this.realRotation = (Quaternion)stream.ReceiveNext();
		}
	}

	public void SetCanBeEaten(bool canBeEaten)
	{
		// No eat-flag change is sent once the enemy is dead or eaten.
		if (this.enemy.State != Constants.EnemyState.kEnemyDead && this.enemy.State != Constants.EnemyState.kEnemyEaten)
		{
			base.StartCoroutine(this.CallCanBeEaten(canBeEaten));
		}
	}

	public void CheckAndRequestOwnership()
	{
		// Ownership transfer is not immediate, which is why callers wait
		// ownershipTransferCallDelay before acting as owner.
		if (!base.photonView.isMine)
		{
			base.photonView.RequestOwnership();
		}
	}

	public void UpdateState(PhotonPlayer photonPlayer)
	{
		// Sent to one newly joined player; the argument order must match UpdateStateProperties.
		base.photonView.RPC("UpdateStateProperties", photonPlayer, new object[]
		{
			this.enemy.State,
			this.enemy.health,
			this.canBeEaten,
			this.isLastForcedProvoked,
			this.provokedViewId,
			this.isEnemyEaten
		});
	}

	[PunRPC]
	private void UpdateStateProperties(Constants.EnemyState state, int health, bool canBeEaten, bool isLastForceProvoked, int provokedViewId, bool isEnemyEaten)
	{
		base.StartCoroutine(this.UpdateProperties(state, health, canBeEaten, isLastForceProvoked, provokedViewId, isEnemyEaten));
	}

	private IEnumerator UpdateProperties(Constants.EnemyState state, int health, bool canBeEaten, bool isLastForceProvoked, int provokedViewId, bool isEnemyEaten)
	{
		yield return new WaitForSeconds(0.5f);
		this.CheckToSetupReferences();
		this.enemy.health = health;
		// Runs the damage path with zero damage and no local attacker after health has been
		// overwritten.
		this.enemyActions.ApplyDamage(0, false);
		if (health > 0)
		{
			switch (state)
			{
			// Attacking and running are replayed from idle: components are re-enabled and the
			// stored player provokes again, and an attacking enemy also attacks. These handlers
			// are called directly, so they act on this client only.
			case Constants.EnemyState.kEnemyAttacking:
				this.enemy.State = Constants.EnemyState.kEnemyIdle;
				base.GetComponent<Enemy>().EnableComponents(true, false);
				this.Provoked(isLastForceProvoked, provokedViewId);
				this.Attack();
				break;
			case Constants.EnemyState.kEnemyRunning:
				this.enemy.State = Constants.EnemyState.kEnemyIdle;
				base.GetComponent<Enemy>().EnableComponents(true, false);
				this.Provoked(isLastForceProvoked, provokedViewId);
				break;
			// Free and idle keep their state and play the idle animation; other states with health
			// left change nothing.
			case Constants.EnemyState.kEnemyFree:
				this.enemy.State = state;
				base.GetComponent<Enemy>().EnableComponents(false, false);
				base.GetComponent<Enemy>().PlayIdleAnimation();
				break;
			case Constants.EnemyState.kEnemyIdle:
				this.enemy.State = state;
				base.GetComponent<Enemy>().EnableComponents(false, false);
				base.GetComponent<Enemy>().PlayIdleAnimation();
				break;
			}
		}
		else
		{
			base.GetComponent<Enemy>().EnableComponents(false, false);
			// An eaten enemy is marked dead and then removed in the way the owner recorded.
			if (state == Constants.EnemyState.kEnemyEaten)
			{
				this.enemy.State = Constants.EnemyState.kEnemyDead;
				this.RemoveEnemy(isEnemyEaten);
			}
			else
			{
				if (state == Constants.EnemyState.kEnemyDead)
				{
					this.enemy.State = state;
				}
				// A dead enemy that can still be eaten gets the flag; otherwise the damage path
				// runs again with zero damage and no attacker.
				if (canBeEaten)
				{
					this.SetEnemyCanBeEaten(canBeEaten);
				}
				else
				{
					this.ApplyEnemyDamage(0, -1);
				}
			}
		}
	}
}
