/*
 * Tracks a unit's hurt state and three countdown timers: invincibility, prop invincibility and
 * burn. DieFuchtion records incoming damage only when both invincibility timers have run out; it
 * then sets isHurt and zeroes dieOverTime. Update counts each timer down by frame time unless the
 * battle is stopped. The setters replace a timer's value rather than add to it, so setting 2 while
 * 5 remain leaves 2.
 */
using UnityEngine;
public class Status : MonoBehaviour {

	[HideInInspector]
	public float heroDesBlood;
	[HideInInspector]
	public bool  isHurt;
	[HideInInspector]
	public bool  isDie;
	private float Invincible;
    private float PropsInvincible;
	private float BurnEffect;
    [HideInInspector]
    public float dieOverTime = 2;
	
	public void DieFuchtion(float heroDesBlood)
	{
		if (Invincible <= 0 && PropsInvincible <= 0)
		{
			this.heroDesBlood = heroDesBlood;
			this.isHurt = true ;
			this.dieOverTime = 0;
		}
			
	}
	
	void Update()
	{
        // Timers freeze while BattleMap reports gameStop; with no BattleMap instance they keep
        // running.
        if (BattleMap.instance && BattleMap.instance.gameStop) return;
		if (Invincible > 0)
		{
			Invincible -= Time.deltaTime;
		}

        if (PropsInvincible > 0)
        {
            PropsInvincible -= Time.deltaTime;
        }
		if (BurnEffect > 0)
		{
			BurnEffect -= Time.deltaTime;
		}
	}

	public void  InvincibleFunction (float Invincible)
	{
		this.Invincible = Invincible;
	}
	
	public bool IsInvincible()
	{
		return this.Invincible > 0;
	}


    public void PropsInvincibleFunction(float PropsInvincible)
    {
        this.PropsInvincible = PropsInvincible;
    }

    public bool IsPropsInvincible()
    {
        return this.PropsInvincible > 0;
    }
	
	public void BurnEffectFunction (float BurnEffect)

	{
		this.BurnEffect = BurnEffect;
	}
	public bool IsBurnEffect ()
	{
		return this.BurnEffect > 0;
	}
}
