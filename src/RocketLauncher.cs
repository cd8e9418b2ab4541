/*
 * Fires a homing missile from this weapon. The weapon keeps the last target reported by a sibling
 * Aim component. Shot is gated by IsReady, which Shot clears and the inherited DelayTimer
 * coroutine handles afterwards. Aim, Animator and the spawn points are looked up once, on first
 * use.
 */
using UnityEngine;

public class RocketLauncher : WeaponBase
{
	[SerializeField]
	private Transform _muzzlePoint;

	private Animator _anim;
	private int _shotTrigger;
	private Aim _aim;
	private AimTarget _lockedTarget;

	/// <summary>
	/// Lazily caches the sibling Animator on first access; Unity's bool conversion also refetches
	/// it if it was destroyed.
	/// </summary>
	private Animator Anim { get { if (!_anim) _anim = GetComponent<Animator>(); return _anim; } }
	private Aim AimObj { get { if (!_aim) _aim = GetComponent<Aim>(); return _aim; } }

	protected override void OnEnable()
	{
		_shotTrigger = Animator.StringToHash("Shot");
		FireDelay = Linker.Params.FlaregunFireDelay;
		// Subscribed on every enable and removed in OnDisable, so each enable/disable pair leaves
		// exactly one handler attached.
		AimObj.OnTargetLocked += OnTargetLocked;
		base.OnEnable();
	}

	private void OnTargetLocked(AimTarget target)
	{
		// Keeps the most recent lock until another lock replaces it.
		_lockedTarget = target;
	}

	public void Shot()
	{
		if (!IsReady) return;

		Anim.SetTrigger(_shotTrigger);

		IsReady = false;
		StartCoroutine(DelayTimer());

		Instantiate(Linker.Params.FlaregunMuzzleFlashPrefab, _muzzlePoint.position, _muzzlePoint.rotation);
		var missile = Instantiate(Linker.Params.FlaregunMissilePrefab, ShotOriginPoint.position, ShotOriginPoint.rotation);
		// Unity's bool conversion turns a destroyed or never-set target into null, so the missile
		// gets no transform to follow.
		missile.GetComponent<Missile>().Init(_lockedTarget ? _lockedTarget.transform : null);
	}

	private void OnDisable()
	{
		AimObj.OnTargetLocked -= OnTargetLocked;
	}
}
