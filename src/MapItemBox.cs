/*
 * Drives one map tile by keeping its dig counter, choosing its sprites and writing its state into
 * BattleMap's shared mapData grid. A mapData value packs a state in the thousands part, where 100
 * marks a dug-open tile, and a condition id in the remainder. SetSprite must run first to set soil
 * and the counter. ReduceSoil applies one dig by the hero, ResetSoil opens a tile at once, and
 * ReduceLinkedSoilByCondition spreads ResetSoil to neighbours that share a condition id. Once a
 * tile opens, UpdateConner is called on it and on each open neighbour.
 */
using UnityEngine;
using System.Collections;

public class MapItemBox : MonoBehaviour {
	public Soil soil;
	public UISprite uiSprite; //物件精灵
	public UISprite uiLw;     //效果精灵
	public int ID;  //土块对应的ID
	public int x;
	public int y;
	
	/// <summary>
	/// A counter of 0 or -1 makes ReduceSoil return at once. dugSoilHpMax stays at 7 until
	/// SetSprite meets a tile with its own hardness, and it is the divisor for the damage ratio.
	/// </summary>
	int dugSoilHp = 7;//原始地图土块的血是7，但最硬的血设置的是-1
	int dugSoilHpMax = 7;
	
	//硬度为-1的土块，当血减到0时，就不会减了
	
	/// <summary>
	/// 重新把土块精灵的名字改成指定ID对应的值
	/// </summary>
	/// <param name="soil">土块数据</param>
	public void SetSprite(Soil soil)
    {
        this.soil = soil;
		//空土块处理,地图精灵不变,并记录该土块是没有硬度的
		if(soil.ID == -1)
		{
			uiSprite.spriteName = string.Empty;
			uiLw.spriteName = string.Empty;
			dugSoilHp = -1;
		}
		else
		{
			// ID 100 gets -1 and IDs 101 and 102 get 0, so none of these can be dug. For these IDs
			// dugSoilHpMax is left at its earlier value.
			if(soil.ID == 100) //ID为100的土块，硬度为-1，也就是说怎么也挖不掉
				dugSoilHp = -1;
			else if(soil.ID == 101 || soil.ID == 102)
                dugSoilHp = 0;            //ID为101的土块的天空，没有硬度;ID为102的为道具，没硬度
            else
            {
                dugSoilHp = soil.Hp;//土块有自身的硬度，将其赋值
                dugSoilHpMax = soil.Hp;
            }
			
			// Icon1 is the undamaged image, and the overlay starts empty until the first dig.
			uiSprite.spriteName = this.soil.Icon1.ToString();
    		uiLw.spriteName = string.Empty;
		}
	}
	/// <summary>
	/// 联通消除土块
	/// </summary>
	/// <param name="x_array"></param>
	/// <param name="y_array"></param>
	/// <param name="conditionId">联通消除条件</param>
	/// <returns></returns>
	public IEnumerator ReduceLinkedSoilByCondition(int x_array, int y_array, int conditionId)
    {
        // Each neighbour is reset before its coroutine starts. The reset writes 100*1000, so that
        // cell fails the "/1000 != 100" test on later visits and the fill ends instead of looping.
        // Each step waits 0.2 s, so a chain of five tiles takes about one second to clear.
        yield return new WaitForSeconds(0.2f);//消除后稍等片刻，让玩家看清地图
		//左边的与其联通的土块
        if (x_array - 1 >= 0 &&BattleMap.instance.mapData[x_array-1,y_array] / 1000 != 100
				&&BattleMap.instance.mapData[x_array-1,y_array] %1000==conditionId)
            {
                //改变此土块的外观
                BattleMap.instance.mapItemArray[x_array - 1, y_array].ResetSoil(x_array - 1, y_array, true);
				//递归，继续对其连接的土块操作
                StartCoroutine(ReduceLinkedSoilByCondition(x_array - 1, y_array,conditionId));
            }
        //上边的与其联通的土块
        if (y_array + 1 < BattleMap.map_height&&BattleMap.instance.mapData[x_array,y_array+1] / 1000 != 100
				&&BattleMap.instance.mapData[x_array,y_array+1]%1000==conditionId)
            {
				//改变此土块的外观
                BattleMap.instance.mapItemArray[x_array, y_array + 1].ResetSoil(x_array, y_array + 1, true);
                //递归，继续对其连接的土块操作
                StartCoroutine(ReduceLinkedSoilByCondition(x_array, y_array + 1,conditionId));
            }
        //右边的与其联通的土块
        if (x_array + 1 < BattleMap.map_width&&BattleMap.instance.mapData[x_array+1,y_array] / 1000 != 100
				&&BattleMap.instance.mapData[x_array+1,y_array]%1000==conditionId)
            {
				//改变此土块的外观
                BattleMap.instance.mapItemArray[x_array + 1, y_array].ResetSoil(x_array + 1, y_array, true);
                //递归，继续对其连接的土块操作
                StartCoroutine(ReduceLinkedSoilByCondition(x_array + 1, y_array,conditionId));
            }
        //下边的与其联通的土块
        if (y_array - 1 >= 0&&BattleMap.instance.mapData[x_array,y_array-1] / 1000 != 100
				&&BattleMap.instance.mapData[x_array,y_array-1]%1000==conditionId)
            {
                BattleMap.instance.mapItemArray[x_array, y_array - 1].ResetSoil(x_array, y_array - 1, true);
                //递归，继续对其连接的土块操作
                StartCoroutine(ReduceLinkedSoilByCondition(x_array, y_array - 1,conditionId));
            }
    }

	/// <summary>
	/// 挖一下土块，会变形状
	/// </summary>
	/// <param name="x_array"></param>
	/// <param name="y_array"></param>
    public void ReduceSoil(int x_array, int y_array, out bool isOver)
	{
        // isOver is true only on the dig that brings the ratio to 0 or below.
        isOver = false;
        //不可破坏土块，直接退出
        if (dugSoilHp <= 0)
        {
            return;
        }
        //受到土块硬度影响，主角会有 soil.Slow 的挖掘缓慢期
        HeroScript.instance.SetGrubTimeLimit(soil.Slow);
        HeroScript.instance.oxygen--;
        //按挖掘等级扣除土块血量
        dugSoilHp -= ConfigData.dugUpgrade[GameDataScript.DugLv].hurt;
		float hp_temp = (float)dugSoilHp/(float)dugSoilHpMax;
        if (hp_temp <= 0)
        {
            //ID代表变化后的土块ID
            this.uiSprite.spriteName = "1001";
            this.uiLw.spriteName = string.Empty;
            // Sets the state part to 100 and keeps the remainder of the old value.
            BattleMap.instance.mapData[x_array, y_array] = 100*1000+ BattleMap.instance.mapData[x_array, y_array]%1000;
            isOver = true;
        }
        else if (hp_temp <= 0.15)
        {
            uiLw.spriteName = this.soil.Icon7.ToString();
        }
        else if (hp_temp <= 0.3)
        {
            uiLw.spriteName = this.soil.Icon6.ToString();
        }
        else if (hp_temp <= 0.45)
        {
            uiLw.spriteName = this.soil.Icon5.ToString();
        }
        else if (hp_temp <= 0.6)
        {
            uiLw.spriteName = this.soil.Icon4.ToString();
        }
        else if (hp_temp <= 0.75)
        {
            uiLw.spriteName = this.soil.Icon3.ToString();
        }
        else if (hp_temp <= 0.85)
        {
            uiLw.spriteName = this.soil.Icon2.ToString();
        }
        else if (hp_temp <= 0.95)
        {
            // A ratio above 0.95 changes no sprite at all.
            uiLw.spriteName = string.Empty;
        }
		//当土块的的血量小于等于0的时候，更新图片，变成broken，正常的土块图片会消失
		if (dugSoilHp <= 0)
        {
            //如果被掘毁的是边缘的土块，其与之连接的全部土块都需要更新渲染层，否则会有bug
            //但每根土块，都只需要更新左右上下的土块就可以了，因为如果不是边缘的，其连接的左右上下的土块一定是黑块，黑块不更新
            //如果是边缘的土块，其连接的左右上下的土块，如果不是黑色的，就是土黄的
            if (x_array - 1 >= 0 && BattleMap.instance.mapData[x_array - 1, y_array] / 1000 == 100)
                BattleMap.instance.UpdateConner(x_array - 1, y_array);
            if (y_array + 1 < BattleMap.map_height && BattleMap.instance.mapData[x_array, y_array + 1] / 1000 == 100)
                BattleMap.instance.UpdateConner(x_array, y_array + 1);
            if (x_array + 1 < BattleMap.map_width && BattleMap.instance.mapData[x_array + 1, y_array] / 1000 == 100)
                BattleMap.instance.UpdateConner(x_array + 1, y_array);
            if (y_array - 1 >= 0 && BattleMap.instance.mapData[x_array, y_array - 1] / 1000 == 100)
                BattleMap.instance.UpdateConner(x_array, y_array - 1);
            // The tile itself is refreshed after its open neighbours, once its own mapData already
            // says 100.
            BattleMap.instance.UpdateConner(x_array, y_array);
        }
	}
	
	/// <summary>
	/// 清除土块，默认被别的怪物挖掘
	/// </summary>
	/// <param name="x_array"></param>
	/// <param name="y_array"></param>
    public void ResetSoil(int x_array, int y_array) { ResetSoil(x_array, y_array, false); }
	/// <summary>
	/// 清除土块
	/// </summary>
	/// <param name="x_array"></param>
	/// <param name="y_array"></param>
	/// <param name="face">true：清空地图数据，隐藏道具并失去硬度；false：只改变外观和地图数据，保留道具</param>
    public void ResetSoil(int x_array,int y_array,bool face)
    {
        // When face is true, the whole mapData value is wiped, any GoodItem child is hidden and
        // the counter is set to 0. When face is false, the remainder and the counter are kept, so
        // the refresh below runs only if the counter was already 0, as for IDs 101 and 102.
        if (face)
        {
            this.uiSprite.spriteName = "1001";
            BattleMap.instance.mapData[x_array, y_array] = 100*1000;
			//如果这个土块的连接道具血条还在，取消激活
			if(BattleMap.instance.mapItemArray[x_array, y_array].transform.GetComponentInChildren<GoodItem>()!=null)
                BattleMap.instance.mapItemArray[x_array, y_array].transform.GetComponentInChildren<GoodItem>().gameObject.SetActive(false);
            dugSoilHp = 0;
        }
        else
        {
            this.uiSprite.spriteName = "1001";
            
            BattleMap.instance.mapData[x_array, y_array] = 100*1000+ BattleMap.instance.mapData[x_array, y_array]%1000;
        }
        if (dugSoilHp == 0)
        {
            //如果被掘毁的是边缘的土块，其与之连接的全部土块都需要更新渲染层，否则会有bug
            //但每根土块，都只需要更新左右上下的土块就可以了，因为如果不是边缘的，其连接的左右上下的土块一定是黑块，黑块不更新
            //如果是边缘的土块，其连接的左右上下的土块，如果不是黑色的，就是土黄的
            if (x_array - 1 >= 0 && BattleMap.instance.mapData[x_array - 1, y_array] / 1000 == 100)
                BattleMap.instance.UpdateConner(x_array - 1, y_array);
            if (y_array + 1 < BattleMap.map_height && BattleMap.instance.mapData[x_array, y_array + 1] / 1000 == 100)
                BattleMap.instance.UpdateConner(x_array, y_array + 1);
            if (x_array + 1 < BattleMap.map_width && BattleMap.instance.mapData[x_array + 1, y_array] / 1000 == 100)
                BattleMap.instance.UpdateConner(x_array + 1, y_array);
            if (y_array - 1 >= 0 && BattleMap.instance.mapData[x_array, y_array - 1] / 1000 == 100)
                BattleMap.instance.UpdateConner(x_array, y_array - 1);
            BattleMap.instance.UpdateConner(x_array, y_array);
        }
    }
}
