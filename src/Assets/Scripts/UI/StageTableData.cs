/*
 * Holds one stage's grid layout and star thresholds. It is built either from parsed stage JSON or
 * as a one-row classic-mode stage. The grid is a flat row-major list of object indices, where 0 is
 * an empty cell and n refers to useObjectTable[n - 1]. Grid lookups, block counting and the star
 * calculation all go through that mapping, and only CreateFromJSONData fills starScore.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ProjectBB
{
	public class StageTableData {
		public int stageNumber;
		
		public Vector2Int stageSize;
		
		public List<StageObjectData> useObjectTable = new List<StageObjectData>();
		
		public int ballAmount = 1; // default : 1ball
		
		public int startRow;
		
		public List<int> objectList = new List<int>();
		
		public List<int> starScore = new List<int>();
		
		private StageTableData() {
			
		}
		
		public static StageTableData CreateFromJSONData(int stageNumber, StageTableDataJSON jsonData) {
			StageTableData data = new StageTableData();
			data.stageNumber = stageNumber;
			// Width is the play field's fixed column count; height is the number of row strings in
			// the JSON.
			data.stageSize = new Vector2Int(PlayField.GRID_SIZE.x, jsonData.objectList.Count);
			data.startRow = jsonData.start;
			
			foreach (StageObjectData info in jsonData.useObjectTable) {
				data.useObjectTable.Add(info);
			}
			
			data.ballAmount = jsonData.ball;
			
			// Each row is a string of comma-separated integers appended in order, so the list is
			// row-major and each row must hold exactly stageSize.x values; a non-numeric token
			// makes Convert.ToInt32 throw.
			foreach (string row in jsonData.objectList) {
				string[] objects = row.Split(',');
				
				foreach (string o in objects) {
					data.objectList.Add(Convert.ToInt32(o));
				}
			}
			
			data.SetTargetScore();
			
			return data;
		}
		
		public static StageTableData CreateForClassicMode(ClassicModeStepInfo stepInfo) {
			StageTableData data = new StageTableData();
			data.stageNumber = 1;
			data.stageSize = new Vector2Int(PlayField.GRID_SIZE.x, 1);
			data.ballAmount = 1;
			
			data.useObjectTable = new List<StageObjectData>();
			foreach (StageObjectData info in stepInfo.useObjectTable) {
				data.useObjectTable.Add(info);
			}
			
			return data;
		}
		
		public int GetObjectListIndexAtGrid(int col, int row) {
			// Row-major offset: with a width of 7, column 2 of row 3 reads entry 3 * 7 + 2 = 23.
			return objectList[row * stageSize.x + col];
		}
		
		public StageObjectData GetStageObjectData(int objectIndex) {
			return useObjectTable[objectIndex - 1];
		}
		
		public StageObjectData GetStageObjectDataAtGrid(int col, int row) {
			int index = GetObjectListIndexAtGrid(col, row);
			
			if (index == 0) { // empty grid?
				return null;
			}
			
			return GetStageObjectData(index);
		}
		
		/// <summary>
		/// Matches on type and value only and returns the zero-based position; an entry with no
		/// match is appended, so the table grows on lookup.
		/// </summary>
		public int GetIndexFromUseObjectTable(StageObjectData checkData) {
			int index = 0;
			
			foreach (StageObjectData info in useObjectTable) {
				if (info.type == checkData.type && info.value == checkData.value) {
					return index;
				}
				++index;
			}
			
			useObjectTable.Add(checkData);
			
			return useObjectTable.Count - 1;
		}
		
		public void SetTargetScore() {
			// The tier adds one for every six rows past 8, counting startRow: 8 rows give 0, 9 to
			// 14 give 1, and 15 to 20 give 2.
			int rowAmount = objectList.Count / PlayField.GRID_SIZE.x + startRow;
			int starTier = 0;
			if (rowAmount > 8) {
				starTier = (rowAmount - 8) / 6 + 1;
			}
			
			float baseStarScore = GameDefine.BASE_STAR_SCORE;
			int blockCount = CalculateBlockCount();
			// The triangular block sum times BASE_STAR_SCORE is rounded to the nearest multiple of
			// 10, and each tier rescales it by STAR_SCORE_TIER_GAP with the same rounding.
			int star3score = (int)Math.Round(CalculateSigmaSum(blockCount) * baseStarScore / 10f) * 10;
			
			for (int i = 0; i < starTier; ++i) {
				star3score = (int)Math.Round((star3score * GameDefine.STAR_SCORE_TIER_GAP) / 10f) * 10;
			}
			
			int star2score = (int)Math.Round((star3score * GameDefine.STAR_2SCORE_GAP) / 10f) * 10;
			
			// Holds the one-, two- and three-star thresholds in that order; one star needs 0
			// points.
			starScore.Add(0);
			starScore.Add(star2score);
			starScore.Add(star3score);
		}
		
		public int GetStarScore(int starNumer) {
			return starScore[starNumer - 1];
		}
		
		public int CalculateStar(int gainedScore) {
			// Checks from three stars down, so any score of 0 or more yields at least one star.
			for (int i = 3; i >= 1; --i) {
				if (gainedScore >= GetStarScore(i)) {
					return i;
				}
			}
			return 0;
		}
		
		public int CalculateBlockCount() {
			int blockCount = 0;
			
			foreach (int objectIndex in objectList) {
				if (objectIndex != 0 && GetStageObjectData(objectIndex).IsBlock()) {
					++blockCount;
				}
			}
			
			return blockCount;
		}
		
		public int CalculateSigmaSum(int blockCount) {
			int sum = 0;
			int addSum = GameDefine.SCORE_PER_BLOCK;
			
			// Adds SCORE_PER_BLOCK, then twice that, and so on, so 3 blocks give 6 times
			// SCORE_PER_BLOCK and 0 blocks give 0.
			for (int i = 1; i <= blockCount; ++i) {
				sum += addSum;
				addSum += GameDefine.SCORE_PER_BLOCK;
			}
			
			return sum;
		}
	}
}
