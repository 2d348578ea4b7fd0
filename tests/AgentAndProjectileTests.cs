/*
 * Checks two timed behaviours in the game scene, each from a fresh Host.Load: a stun that locks an
 * AI agent out of other states for its length, and player shots that end past their range or arc
 * over an enemy.
 */
using UnityEngine;
using Xunit;

/// <summary>The stun lock's end and the projectile's flight.</summary>
public class AgentAndProjectileTests
{
    [Fact]
    public void AStunLocksTheAgentForItsDurationThenFireWeaponCanTakeOver()
    {
        Host.Load("Game");
        Host.Run("wait 0.5");
        var guard = Host.Get<AIAgent>("Guard");
        var fire = Host.Get<FireWeapon>("Guard");
        guard.Stun(1);
        Assert.True(guard.Locked);
        Assert.Equal(AIState.AIStates.stunned, guard.StateStatus);
        Assert.False(guard.SkipToState(fire));
        Host.Run("wait 0.9");
        Assert.True(guard.Locked);
        // Stun(1) still holds at 0.9 s and has ended by 1.1 s.
        Host.Run("wait 0.2");
        Assert.False(guard.Locked);
        Assert.True(guard.SkipToState(fire));
        Assert.Equal(AIState.AIStates.fireProjectile, guard.StateStatus);
    }

    [Fact]
    public void AShotDespawnsOncePastItsMaximumDistance()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var shot = Host.Spawn("Player Projectile", -6, -3);
        shot.GetComponent<Projectile>().Set("m_MaxDistance", 2f);
        shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(300, 0));
        // The shot is alive at 0.25 s but gone by 0.45 s, leaving one explosion.
        Host.Run("wait 0.25");
        Assert.True(shot);
        Host.Run("wait 0.2");
        Assert.False(shot);
        Assert.Single(Host.Clones("Player Projectile Explosion"));
    }

    [Fact]
    public void ALobbedShotRisesOverAnEnemyAndLands()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var enemy = Host.Spawn("Enemy", -5, -4);
        // Disabled so the enemy stays on the shot's row.
        enemy.GetComponent<PolyNavAgent>().enabled = false;
        var shot = Host.Spawn("Player Projectile", -8, -4);
        shot.GetComponent<Projectile>().Set("m_Lob", true).Set("m_UpwardsThrust", 6f).Set("m_FallSpeed", 12f);
        shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(300, 0));
        Host.Run("wait 0.5");
        // The lob lifts only the sprite child, 1.2 to 1.5 up at 0.5 s; the shot then lands at x
        // -2.5 to -1.5, past the enemy at x -5, which survives.
        Assert.InRange(shot.GetComponentInChildren<SpriteRenderer>().transform.localPosition.y, 1.2f, 1.5f);
        Host.Run("wait 0.6");
        Assert.False(shot);
        Assert.True(enemy);
        Assert.InRange(Host.Clones("Player Projectile Explosion")[0].transform.position.x, -2.5f, -1.5f);
    }
}
