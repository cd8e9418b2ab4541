/*
 * Tracks the player's health and armor, applies damage and raises OnDie once on death. Armor
 * absorbs damage while any remains, and only then does health drop; both bars on screen are
 * updated as fractions of their maximums. Touching a water trigger kills the player at once.
 */
using UnityEngine;
using System;

public class CharDamageController : MonoBehaviour
{
    private float _hp;

    private bool _isVulnerable;

    private bool _isDead;

    public event Action OnDie;

    /// <summary>
    /// Health starts full from PlayerData, while armor keeps whatever PlayerData currently holds.
    /// </summary>
    private void Start()
    {
        SetVulnerability(true);
        _hp = PlayerData.MaxHealth;
        UiManager.Instance.SetHealth(_hp / PlayerData.MaxHealth);
        UiManager.Instance.SetArmor(PlayerData.CurrentArmor / PlayerData.MaxArmor);
    }

    public void SetVulnerability(bool set)
    {
        _isVulnerable = set;
    }

    public void RestoreHealth()
    {
        _hp = PlayerData.MaxHealth;
        UiManager.Instance.SetHealth(1f);
    }

    public void TakeDamage(float damage)
    {
        if (!_isVulnerable)
        {
            return;
        }
        // While any armor is left the whole hit goes to armor and health is untouched: with 100
        // max armor and 30 left, 20 damage leaves 10 and the bar at 0.1.
        if (PlayerData.CurrentArmor > 0f)
        {
            PlayerData.CurrentArmor -= damage;
            UiManager.Instance.SetArmor(PlayerData.CurrentArmor / PlayerData.MaxArmor);
            if (PlayerData.CurrentArmor <= 0f)
            {
                PlayerData.ShowArmorBonus = false;
            }
        }
        else
        {
            _hp -= damage;
            UiManager.Instance.SetHealth(_hp / PlayerData.MaxHealth);
        }

        if (_hp <= 0f)
        {
            Die();
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        // Water kills at once, even while the player is not vulnerable.
        if (!coll.CompareTag(Linker.Params.WaterTag))
        {
            return;
        }
        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.PlayerDieFromWater();
        }
        Die();
    }

    public void Die()
    {
        // Death can be reached from both damage and water; the flag makes sure listeners, sound
        // and analytics fire only once.
        if (_isDead)
        {
            return;
        }
        _isDead = true;
        if (OnDie != null)
        {
            OnDie();
        }

        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.EntityDie);
        }

        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.PlayerDie();
        }
    }
}
