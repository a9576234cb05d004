/*
 * Generates each new row of stage objects for classic mode and keeps the random counters that pace
 * it. GetNextLineDataList builds a row of GRID_SIZE.x slots. It always places the entry at
 * itemIndex - 1, adds a power item when itemCoolTime is 0 and doubled-value blocks when
 * x2BlockCoolTime is 0, then places normal blocks drawn from the first blockIndexMax table
 * entries. Slots not filled stay null. Block counts come from two dice whose range grows with
 * turnCount through SetBlockAmountMinMax, and every generated row ends with ReduceCoolTime, so
 * both cooldowns count rows produced.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectBB {
public class ClassicModeStepInfo {
	//===============================================================================
	//	Public - Var
	//===============================================================================
	public int			blockDiceMin;
	public int			blockDiceMax;
	public int			itemCoolTime;
	public int			x2BlockCoolTime;
	public List<StageObjectData> useObjectTable;
	public int			blockIndexMax;
	public int			itemIndex;

	//===============================================================================
	//	Public - Interface
	//===============================================================================
	public ClassicModeStepInfo() {
		SetBlockAmountMinMax(1);
		ResetItemCoolTime();
		ResetX2BlockCoolTime();

		useObjectTable = new List<StageObjectData>();
		// Ten plain block entries against four triangle ones: normal blocks pick uniformly below
		// blockIndexMax, so a plain block has chance 10/14 and each triangle 1/14.
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType._BLOCK_START, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType.BLOCK_TRI_LD, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType.BLOCK_TRI_LU, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType.BLOCK_TRI_RD, 1));
		useObjectTable.Add(StageObjectData.Create(enObjectType.BLOCK_TRI_RU, 1));
		// blockIndexMax is 14 here, an exclusive bound covering only block entries; itemIndex
		// becomes 15 after the item entry is added, so itemIndex - 1 addresses that entry.
		blockIndexMax = useObjectTable.Count;
		useObjectTable.Add(StageObjectData.Create(enObjectType._ITEM_START, 1));
		itemIndex = useObjectTable.Count;
	}

	public void ResetItemCoolTime() {
		// Unity's integer Random.Range excludes the upper bound, so this yields 3 or 4. Starting
		// from 3, rows at 3, 2 and 1 pass without an item, the fourth row spawns it at 0, and the
		// decrement to -1 reloads the counter.
		itemCoolTime = Random.Range(3, 5);
	}

	public void ResetX2BlockCoolTime() {
		// Yields 3, 4 or 5, giving that many rows without doubled blocks before the row that
		// spawns them.
		x2BlockCoolTime = Random.Range(3, 6);
	}

	public int GetBlockAmount(int turnCount) {
		SetBlockAmountMinMax(turnCount);

		int minDice = blockDiceMin;
		int maxDice = blockDiceMax;

		// The +1 makes each die inclusive of maxDice; at turn 45 the max is 5, so two dice sum to
		// 2..10, clamped below to 3..9.
		int dice1 = Random.Range(minDice, maxDice + 1);
		int dice2 = Random.Range(minDice, maxDice + 1);
		int amount = dice1 + dice2;
		if (amount > 9)
			amount = 9;
		if (amount < 3)
			amount = 3;
		return amount;
	}

	public void SetBlockAmountMinMax(int turnCount) {
		blockDiceMin = 1;
		if (turnCount > 30) {
			// Turn 31 gives 1 + 3 = 4 and turn 45 gives 5; integer division widens the range once
			// per ten turns, reaching 9 at turn 80, where the cap holds it.
			blockDiceMax = 1 + (turnCount / 10);
		}
		else {
			blockDiceMax = 3;
		}
		if (blockDiceMax > 9) {
			blockDiceMax = 9;
		}
	}

	public int GetX2BlockAmount(int turnCount) {
		// Turn 120 gives diceMax 3, so 0..3 doubled blocks; the cap of 5 only matters from turn
		// 250, where diceMax becomes 6.
		int diceMax = (turnCount / 50) + 1;
		int x2Amount = Random.Range(0, diceMax + 1);
		if (x2Amount > 5)		// No More than 5 per turn
			x2Amount = 5;
		return x2Amount;
	}

	public void ReduceCoolTime() {
		itemCoolTime--;
		if (itemCoolTime < 0) {
			ResetItemCoolTime();
		}

		x2BlockCoolTime--;
		if (x2BlockCoolTime < 0) {
			ResetX2BlockCoolTime();
		}
	}

	public List<StageObjectData> GetNextLineDataList(int turnCount) {
		List<StageObjectData> list = new List<StageObjectData>();

		// One slot per grid column; slots still null when the method returns are empty cells in
		// the row.
		int count = PlayField.GRID_SIZE.x;
		
		// 임시 값으로 null을 채움
		for (int i = 0; i < count; i++) {
			list.Add(null);
		}

		// 인덱스 리스트 작성
		List<int> indexList = new List<int>();
		for (int i = 0; i < count; i++) {
			indexList.Add(i);
		}

		// Block Random Spawn (Ball Item)
		int idx = indexList[Random.Range(0, indexList.Count)];
		// Removing the chosen column keeps later placements in this row from landing on the same
		// slot.
		indexList.Remove(idx);
		list[idx] = useObjectTable[itemIndex - 1];

		// Block Random Spawn (Power Item)
		if (itemCoolTime == 0) {
			idx = indexList[Random.Range(0, indexList.Count)];
			indexList.Remove(idx);
			enObjectType type = enObjectType.ITEM_FORCEUP;
			// ForceUp has chance 1/2, each laser 1/4.
			if (Random.Range(0, 2) == 0) type = (Random.Range(0, 2) == 0) ? enObjectType.ITEM_XLASER : enObjectType.ITEM_YLASER;
			list[idx] = StageObjectData.Create(type, 1);
		}

		// Block Random Spawn (X2 Block)
		int x2Amount = 0;
		if (x2BlockCoolTime == 0) {
			x2Amount = GetX2BlockAmount(turnCount);
			for (int i = 0; i < x2Amount; i++) {
				idx = indexList[Random.Range(0, indexList.Count)];
				indexList.Remove(idx);
				// Doubled blocks carry twice the normal value, e.g. turn 9 gives 20 against 10.
				list[idx] = StageObjectData.Create(enObjectType._BLOCK_START, (turnCount+1)*2);
			}
		}

		// Block Random Spawn (Normal)
		int blockAmount = GetBlockAmount(turnCount) - x2Amount;
		if (blockAmount < 2) blockAmount = 2;
		for (int i = 0; i < blockAmount; i++) {
			idx = indexList[Random.Range(0, indexList.Count)];
			indexList.Remove(idx);
			list[idx] = useObjectTable[Random.Range(0, blockIndexMax)];
			list[idx].value = (turnCount+1);		// Set Hp as Level
		}

		// 쿨타임 차감
		ReduceCoolTime();

		return list;
	}
}
}
