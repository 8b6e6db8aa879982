/*
 * Runs one ground monster each frame. It falls while both cells below it are empty; otherwise it
 * walks left or right, turns at walls and ledges, and keeps itself in BattleMap.monsterList under
 * its current row. Damage arrives as the isHurt flag on Status. Each hurt frame costs one blood,
 * and at zero the monster plays Die for two seconds, then drops loot, grants any reward prop,
 * clears its spawn cell and destroys itself. SetMonster must be called before the first Update,
 * since Update reads monster and blood.
 */
using UnityEngine;

public class MonsterOneAI : MonoBehaviour 
{
	int x_borth_array;
	int y_borth_array;
	
	public Monster monster;//怪物属性
	/// <summary>
	/// The row of the monsterList bucket that currently holds this monster. It starts at the spawn
	/// row.
	/// </summary>
	int MonsterListLayer;
	
	
	Animator animator;
	SpriteRenderer spriteRenderer;
	
	string Idle = "Idle";
	Status status;
	
	string Die = "Die";
	string Left = "Left";
	string Right = "Right";
	/// <summary>
	/// Both speeds are in local units per second and are scaled by Time.deltaTime when used.
	/// </summary>
	float currentUpDownSpeed = 400f;
	float LeftRightSpeed = 100f;
	
	bool toLeft = true;
	float TurnCDValue = 1f;
	int blood;
	float AttackCD = 0;//进攻CD，因为枪钻会碰撞伤害，为了避免被多次碰撞，需要攻击CD
	float turnCD = 0;//左右移动，出地图后，本回合转向CD，要不然容易一直转向不能离开
	
	
	/// <summary>
	/// 设置怪怪的属性
	/// </summary>
	/// <param name="monster">怪怪的属性</param>
	/// <param name="x_borth_array">出生土块X下标</param>
	/// <param name="y_borth_array">出生土块Y下标</param>
	public void SetMonster(Monster monster,int x_borth_array,int y_borth_array)
	{
		this.x_borth_array = x_borth_array;
		this.y_borth_array = y_borth_array;
		MonsterListLayer = y_borth_array;
		this.monster = monster;
		blood = monster.Hp;
		spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
		// Gives this monster its own copy of the material, so changes to it don't reach other
		// renderers that shared the original.
		spriteRenderer.material = Instantiate(spriteRenderer.material) as Material;
		this.gameObject.tag = "MonsterOne";
	}
	
	void Start()
	{
		animator = this.gameObject.GetComponentInChildren<Animator>();
		// Status exists only after Start runs, and both Update and OnTriggerStay read it.
		status = this.gameObject.AddComponent<Status>();
		animator.Play(Idle);//改变动画状态
	}
	
	/// <summary>
	/// 按偏移量移动怪怪
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	void Move(float x, float y)
	{
		this.transform.localPosition += new Vector3(
			x, y, 0);
	}
	/// <summary>
	/// 怪怪移动到不同层时，更新所在层的列表；离主角太远时隐藏
	/// </summary>
	void NeedUpdeteMonsterListLayer(int y_array)
	{
            if (MonsterListLayer != y_array && BattleMap.instance)
            {
				//将下标不同的矩阵列表移除，重新加入到新的下标
			    if (BattleMap.instance.monsterList[MonsterListLayer].monsterList.Contains(this.gameObject))
		                BattleMap.instance.monsterList[MonsterListLayer].monsterList.Remove(this.gameObject);
			
    		    if (!(BattleMap.instance.monsterList[y_array].monsterList.Contains(this.gameObject)))
		                BattleMap.instance.monsterList[y_array].monsterList.Add(this.gameObject);
		
		        MonsterListLayer = y_array;
            }
            // Deactivates the monster when its row is more than 10 rows from y_coordinate_old. For
            // example, row 25 against 14 is 11 rows apart, so it hides. A boss also hides the boss
            // bar.
            if (this.MonsterListLayer - BattleMap.instance.y_coordinate_old < -10 ||
                    this.MonsterListLayer - BattleMap.instance.y_coordinate_old > 10)
            {
                if (this.monster.type == 2)
                    BattleMap.instance.bossBlood.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
            }
	}
	
	
	void Update()
	{
		if (BattleMap.instance && BattleMap.instance.gameStop)
				return;
		if( monster.type == 2)
		{
			if(!BattleMap.instance.bossBlood.gameObject.activeSelf)
				BattleMap.instance.bossBlood.gameObject.SetActive(true);
			// For example, 30 blood out of 120 Hp fills the bar to 0.25.
			BattleMap.instance.bossBlood.blood.fillAmount = (float)blood/(float)monster.Hp;
		}
			
		if(status.isHurt)
		{
			blood--;
			//当血不够减的时候，播放死亡动画；
			//还没死的话，恢复受伤状态
			if(blood>0)
			{
				// Once blood reaches 0, isHurt stays set, so every later frame enters this branch
				// and counts down the death timer.
				status.isHurt = false;
				return;
			}
			
			if(!status.isDie)
			{
				status.isDie = true;
			}
			//死亡时间小于2秒时，继续累计
			if(status.dieOverTime < 2)
			{
				status.dieOverTime += Time.deltaTime;
			}
			else   
			{
				//当血小于等于0，死亡对象从管理器中移除。
				if(BattleMap.instance.monsterList[MonsterListLayer].monsterList.Contains(this.gameObject))
		                BattleMap.instance.monsterList[MonsterListLayer].monsterList.Remove(this.gameObject);
				//死亡后掉道具，先找到怪物头顶土块XY下标
				int x_coordinate = BattleMap.PositionToCoordinateX(this.transform.localPosition.x);
				// The loot goes to the cell the monster is in now, not to its spawn cell.
				int y_coordinate = BattleMap.PositionToCoordinateY(this.transform.localPosition.y);
				//直接召唤一个物品在土块上方，把物品设置为掉落物
				if (BattleMap.instance.mapItemArray[x_coordinate,y_coordinate]!=null && 
					ConfigData.drops.ContainsKey(monster.props))
				{
					//获取掉落道具ID
					int DropPropsId = GetDropPropsId(monster.props);
					//只有在掉落数据不为0，且表中存在对应数据时才执行
					if(DropPropsId>0 && ConfigData.props.ContainsKey(DropPropsId))
					{
						
						//激活根掉落道具的矿石
						//先从对象池中找
						int i;
						// Takes the first inactive pooled object. If none is found, i equals Count
						// and a new MapGoods prefab is created and added to the pool.
						for(i = 0;i<BattleMap.instance.cacheGoodsObject.Count;i++)
						{
							if(BattleMap.instance.cacheGoodsObject[i].activeSelf == false)
							{
								break;
							}
						}
						GameObject lw;
                        
						if(i<BattleMap.instance.cacheGoodsObject.Count)//如果对象池中还有，则使用对象池的对象
						{
							lw = BattleMap.instance.cacheGoodsObject[i];
						}
						else//如果没有，才实例化，放入缓存
						{
							lw = NGUITools.AddChild(BattleMap.instance.mapItemArray[x_coordinate,y_coordinate].gameObject, 
								Resources.Load("MapGoods") as GameObject);
							BattleMap.instance.cacheGoodsObject.Add(lw);
							
						}
						lw.SetActive(true);
						// A pooled object may still hang under another tile, so it is re-parented
						// and centred on this one.
						lw.transform.parent = BattleMap.instance.mapItemArray[x_coordinate,y_coordinate].transform;
						lw.transform.localPosition = Vector3.zero;
						Props props = ConfigData.props[DropPropsId];
						
						// Any leftover FunctionProps or GoodItem is removed, so the object holds
						// only the behaviour for this drop. Type 14 gets FunctionProps.
						if(lw.GetComponent<FunctionProps>())
                        		GameObject.Destroy(lw.GetComponent<FunctionProps>());
                        if(lw.GetComponent<GoodItem>())
                            GameObject.Destroy(lw.GetComponent<GoodItem>());
                        
						if(props.Type == 14)
							lw.AddComponent<FunctionProps>().SetData(props);
						else
							lw.AddComponent<GoodItem>().SetData(props);
					}
				}
				//有剧情的怪物需要发送专有道具
				if(ConfigData.props.ContainsKey(monster.rewardProps))
				{
					GameDataScript.BagPropsAdd(monster.rewardProps,1);
					GameObject tps = NGUITools.AddChild(this.gameObject.transform.parent.gameObject,BattleMap.instance.tipsPrefab);
                    tps.transform.localPosition = Vector3.zero;
					tps.AddComponent<ShowTips>().SetData(ConfigData.props[monster.rewardProps].Name);
				}
				//死亡后，清除土块数据
				int tempid = BattleMap.instance.mapData[x_borth_array, y_borth_array];
				
				// Integer division keeps only the thousands part; for example, 5003 becomes 5000.
				BattleMap.instance.mapData[x_borth_array,y_borth_array] = tempid/1000*1000;
                
                //如果是boss，本关卡胜利
                if (monster.type == 2)
                    HeroScript.instance.Victory();
				
				TaskScript.Instance.TaskTrigger(2,monster.ID,1);
				TrophyScript.Instance.TrophyTrigger(2,1);
				GameObject.Destroy(this.gameObject);
			}
			// Die is played again on every frame of the two-second delay.
			animator.Play(Die);
			return;
		}
		
		//根据自身位置计算出当前土块矩阵坐标的x值和y值
		int X_coordinate = BattleMap.PositionToCoordinateX(this.transform.localPosition.x);
		int Y_coordinate = BattleMap.PositionToCoordinateY(this.transform.localPosition.y);
		Vector3 TargetPosition = BattleMap.SetPosition(X_coordinate, Y_coordinate);
		
		int X_coordinate_left = BattleMap.PositionToCoordinateLeftX(this.transform.localPosition.x);
		int X_coordinate_right = BattleMap.PositionToCoordinateRightX(this.transform.localPosition.x);
		YY Y_coordinate_leftright = BattleMap.PositionToCoordinateLeftRightYY(this.transform.localPosition.y);
		
		int Y_coordinate_up = BattleMap.PositionToCoordinateUpY(this.transform.localPosition.y);
		int Y_coordinate_down = BattleMap.PositionToCoordinateDownY(this.transform.localPosition.y);
		XX X_coordinate_updown = BattleMap.PositionToCoordinateUpDownXX(this.transform.localPosition.x);
		
		//先判断左右两边是否都是空土块，上下都是才让其上下移动
		bool upDown = BattleMap.instance.JudgeMapPointIsEmpty(
				X_coordinate_updown.x1,Y_coordinate_down)&&
			BattleMap.instance.JudgeMapPointIsEmpty(X_coordinate_updown.x2,Y_coordinate_down);
		
		// Falling checks the cells below both columns the body overlaps. When both are empty, it
		// moves down 400*deltaTime, about 6.7 units at 60 fps, and skips the walking and row-list
		// update for that frame.
		if(upDown)
		{
			animator.Play(Idle);
			//发现可以上下移动
			this.Move(0,currentUpDownSpeed*(-1)*Time.deltaTime);
		}else
		{
			//之后不能上下移动，那么需要判断左右是否都可以移动，并判断转向，没有下地过，也没有上地过，就左右移动并开始转向CD
			bool left = BattleMap.instance.JudgeMapPointIsEmpty(
				X_coordinate_left,Y_coordinate_leftright.y1)&&
			BattleMap.instance.JudgeMapPointIsEmpty(X_coordinate_left,Y_coordinate_leftright.y2);
		
			bool right = BattleMap.instance.JudgeMapPointIsEmpty(
				X_coordinate_right,Y_coordinate_leftright.y1)&&
			BattleMap.instance.JudgeMapPointIsEmpty(X_coordinate_right,Y_coordinate_leftright.y2);
		
			// These check the cell below each side column. The monster won't step toward an empty
			// one, which stops it walking off a ledge.
			bool underL = BattleMap.instance.JudgeMapPointIsEmpty(
				X_coordinate_left,Y_coordinate_down);
		
			bool underR = BattleMap.instance.JudgeMapPointIsEmpty(
				X_coordinate_right,Y_coordinate_down);
			//左右转向CD校准
			if(turnCD >0)
				turnCD -= Time.deltaTime;
			//一旦左右可移动都是不可移动，怪怪在原地等待
			if( !left && !right)
			{
				animator.Play(Idle);
			}
			else if(toLeft){
				//正常情况下，需要左右移动的，如果左边可以移动，且左边不靠空土块，那么怪怪继续左边移动
				if(left && !underL)
				{
					animator.Play(Left);
					this.Move(LeftRightSpeed*Time.deltaTime*(-1),0);
					// Each step resets turnCD to 1 s, so the monster turns only after a full
					// second without moving in its current direction.
					turnCD = TurnCDValue;
				}
				//当转向CD不为0时，是不会转向的，否则会在靠近空土块的时候转向
				else if(turnCD <= 0f)
					toLeft = false;
			}else{
				//正常情况下，需要左右移动的，如果右边可以移动，且右边不靠空土块，那么怪怪继续右边移动
				if(right && !underR)
				{
					animator.Play(Right);
					this.Move(LeftRightSpeed*Time.deltaTime,0);
					turnCD = TurnCDValue;
				}
				//当转向CD不为0时，是不会转向的，否则会在靠近空土块的时候转向
				else if(turnCD <= 0f)
					toLeft = true;
			}
			//判断是否需要更新所在列表
			NeedUpdeteMonsterListLayer(Y_coordinate);
		}
		// The cooldown grows on every frame that is not hurt, including falling frames.
		AttackCD += Time.deltaTime;
	}
	
	/// <summary>
	/// 碰撞检测，针对主角
	/// </summary>
	/// <param name="collider"></param>
	void OnTriggerStay(Collider collider)
	{
		//进攻CD冷却完毕且怪怪与主角碰撞：
		if(AttackCD>= 1.5f&&collider.gameObject.name == "Hero"&&!status.isHurt)
		{
			//重置进攻CD
			AttackCD = 0;
			//如果对方带了燃烧效果：DieFuchtion（1），怪怪切换到死亡状态
			if(collider.gameObject.GetComponent<Status>().IsBurnEffect())
				status.DieFuchtion(1f);
			else
					//没火的话，主角失血
				collider.gameObject.GetComponent<Status>().DieFuchtion(0f);
		}
	}
    /// <summary>
    /// 当脚本被禁用的时候
    /// </summary>
    void OnDisable()
    {
        // Runs on any disable, including the deactivation by distance, so a boss's bar never
        // outlives it.
        if (this.monster.type == 2)
            BattleMap.instance.bossBlood.gameObject.SetActive(false);
    }
    
	/// <summary>
	/// 按掉落表的权重随机出掉落道具ID
	/// </summary>
	/// <param name="DropId">掉落表ID</param>
	int GetDropPropsId(int DropId)
	{
		// rand runs from 0 to 99. With weights 30, 20 and 10, rolls 0–29 give item1, 30–49 give
		// item2, 50–59 give item3 and 60–99 give item4. A total of 0 or less returns 0, which the
		// caller treats as no drop.
		Drop drop = ConfigData.drops[DropId];
		if(drop.total > 0)
		{
			int rand = Random.Range(0,100);
			if(rand < drop.weight1)
				return drop.item1;
			if(rand < drop.weight1 + drop.weight2)
				return drop.item2;
			if(rand < drop.weight1 + drop.weight2 + drop.weight3)
				return drop.item3;
			return drop.item4;
		}
		return 0;
	}
}
