/*
 * Checks the game's lowest layers without clicking through screens: config tables loaded from
 * their rows, bag bookkeeping and its save round trip, conversion between map cells and positions,
 * and which map cells count as empty. Each test that touches saved state begins from Play.NewSave
 * or Play.Start, so no saved keys leak in from an earlier test.
 */
using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void ConfigTableLoadsItsRowsByKey()
	{
		Play.NewSave();
		// A fresh save comes first so the tables are read with no saved keys around.
		ConfigData.Init();
		Task task = ConfigData.Task[3];
		Assert.Equal(TaskScript.GET_PROPS, task.Type);
		Assert.Equal(401, task.Para);
		Assert.Equal("2,11", task.TargetXY);
		// Rows are looked up by key rather than by position, as the key -1 below shows.
		Assert.Equal(0.5f, ConfigData.QuickBuy[2].Para);
		Assert.Equal(-1, ConfigData.soil[-1].ID);
		// Ids 900 through 914 inclusive, fifteen rows in all, must each be present.
		for (int id = 900; id <= 914; id++)
			Assert.True(ConfigData.Task.ContainsKey(id));
	}

	[Fact]
	public void BagPropsAddPaysGoldAndDiamondsAndFillsTheBag()
	{
		Play.Start();
		int cells = GameDataScript.BagCellLeft();
		// Ids 200 and 201 raise Money and Daimond and take no bag cell, so the free cell count
		// stays the same.
		GameDataScript.BagPropsAdd(200, 30);
		GameDataScript.BagPropsAdd(201, 4);
		Assert.Equal(30, GameDataScript.Money);
		Assert.Equal(4, GameDataScript.Daimond);
		Assert.Equal(cells, GameDataScript.BagCellLeft());

		// A second add of the same id stacks onto its count, 2 + 1 = 3, in a single cell, so only
		// one cell is used.
		GameDataScript.BagPropsAdd(101, 2);
		GameDataScript.BagPropsAdd(101, 1);
		Assert.Equal(3, GameDataScript.PropsList[101]);
		Assert.Equal(cells - 1, GameDataScript.BagCellLeft());
		Assert.Contains(101, GameDataScript.FristGetProps);
		Assert.Contains(101, GameDataScript.MineList);

		// Init reloads from the save, so this shows that BagPropsAdd saved the count, the gold and
		// the first-gain list.
		GameDataScript.Init();
		Assert.Equal(3, GameDataScript.PropsList[101]);
		Assert.Equal(30, GameDataScript.Money);
		Assert.Contains(101, GameDataScript.FristGetProps);
	}

	[Fact]
	public void CellsAndPositionsConvertBothWays()
	{
		Vector3 p = BattleMap.SetPosition(3, 5);
		Assert.Equal(3, BattleMap.PositionToCoordinateX(p.x));
		Assert.Equal(5, BattleMap.PositionToCoordinateY(p.y));
		// Left and right are x - 1 and x + 1, up and down are y - 1 and y + 1, so for cell (3, 5)
		// they give 2, 4, 4 and 6.
		Assert.Equal(2, BattleMap.PositionToCoordinateLeftX(p.x));
		Assert.Equal(4, BattleMap.PositionToCoordinateRightX(p.x));
		Assert.Equal(4, BattleMap.PositionToCoordinateUpY(p.y));
		Assert.Equal(6, BattleMap.PositionToCoordinateDownY(p.y));
		// A point 40 below the cell's centre lies between rows 5 and 6, and a point 60 right of it
		// lies between columns 3 and 4.
		YY yy = BattleMap.PositionToCoordinateLeftRightYY(p.y - 40);
		Assert.Equal(5, yy.y1);
		Assert.Equal(6, yy.y2);
		XX xx = BattleMap.PositionToCoordinateUpDownXX(p.x + 60);
		Assert.Equal(3, xx.x1);
		Assert.Equal(4, xx.x2);
	}

	[Fact]
	public void OnlyDugSkyOrEmptyCellsInsideTheMapAreEmpty()
	{
		Play.Start();
		BattleMap map = BattleMap.instance;
		// On the starting map (0, 0) and (3, 3) are empty, (0, 1) is not, and any cell outside
		// 0..map_width-1 by 0..map_height-1 is not.
		Assert.True(map.JudgeMapPointIsEmpty(0, 0));
		Assert.False(map.JudgeMapPointIsEmpty(0, 1));
		Assert.True(map.JudgeMapPointIsEmpty(3, 3));
		Assert.False(map.JudgeMapPointIsEmpty(-1, 0));
		Assert.False(map.JudgeMapPointIsEmpty(0, -1));
		Assert.False(map.JudgeMapPointIsEmpty(BattleMap.map_width, 0));
		Assert.False(map.JudgeMapPointIsEmpty(1, BattleMap.map_height));
		// Writing -1000 into a cell makes it count as empty.
		map.mapData[9, 11] = -1000;
		Assert.True(map.JudgeMapPointIsEmpty(9, 11));
	}
}
